/*
 * Keeps the first BGM object across scene loads and destroys any later copy, so only one survives;
 * Update logs the current scene name.
 */
using UnityEngine;

public class BGM : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	static bool myObj=false;
	void Awake(){
		if(!myObj){
			DontDestroyOnLoad(gameObject);
			myObj=true;
		}else{
			Destroy(gameObject);
		}
	}

	void Update () {
		Debug.Log (Application.loadedLevelName);
	}
}
