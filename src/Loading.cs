/*
 * Instantiates the Resources prefab Loading/loading1 when SelectCharaiD is 1 and Loading/loading2
 * otherwise, and returns the new instance.
 */
using UnityEngine;
using DataUtils;

public class Loading : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public GameObject viewRandomLoadingPrefab(){
		GameObject instance;
		if(GameConfig.SelectCharaiD == 1){
			instance = Instantiate(Resources.Load("Loading/loading1")) as GameObject;
		}else{
			instance = Instantiate(Resources.Load("Loading/loading2")) as GameObject;
		}
		
		return instance;
	}
}
