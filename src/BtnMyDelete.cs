/*
 * When the mouse is released over it, logs a line and destroys its own object.
 */
using UnityEngine;

public class BtnMyDelete : MonoBehaviour {


	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnMouseUp() {
		Debug.Log ("BtnMyDelete OnMouseUp");
		Destroy (this.gameObject);
		
	}
}
