/*
 * Shows the point balance held by Me in the attached Text, reading it again every frame so changes
 * from the shop appear at once.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShopUserPoint : MonoBehaviour {
	
	private Text userPointText;
	
	void Awake () {
		userPointText = GetComponent<Text>();
		InitPoint ();
	}
	
	// Update is called once per frame
	void Update () {
		InitPoint ();
	}

	public void InitPoint(){

		Me me = new Me ();

		userPointText.text = me.getPoint().ToString();
	}
}
