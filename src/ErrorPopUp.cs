/*
 * viewSocketErrorPrefab instantiates the Error/Error prefab from Resources and returns it. Callers
 * create ErrorPopUp with new just to reach that method.
 */
using UnityEngine;


using System.IO; //"入出力処理用ネームスペース"

public class ErrorPopUp : MonoBehaviour {
		// Use this for initialization

	void Start(){

	}
	// Update is called once per frame
	void Update () {	
	}



	//ソケットエラー
	public GameObject viewSocketErrorPrefab(){
		GameObject go = Instantiate( Resources.Load("Error/Error") ) as GameObject;
		return go;
	}



}
