/*
 * On click, calls Back on the ShopScreen singleton instance.
 */
using UnityEngine;

public class BtnBackAds : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}

	void OnMouseDown() {
		Singleton<ShopScreen>.Instance.Back ();

	}

}
