/*
 * Test only writes a log line when called; no other method here acts.
 */
using UnityEngine;

public class ButtonPush : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Test(){
		Debug.Log ("Button Push!");
	}

}
