/*
 * Sets up AdService in sandbox mode and draws OnGUI buttons that open the offer wall or an
 * interstitial with the configured media id and identifier.
 */
using UnityEngine;
using ADA.Unity;

[ExecuteInEditMode()]
public class TestAppDriver : MonoBehaviour {
	private int mediaID = 0;
	private string identifier = "tester@shop.example";

	private int siteID = 0;
	private string siteKey = "YOUR_SITE_KEY";

	void Start () {
		AdService.SetupInSandboxMode(siteID, siteKey);

	}

	// Update is called once per frame
	void Update () {

	}

	void OnGUI() {
		
		// The else-if chain means at most one button action runs per OnGUI pass.
		if(GUI.Button( new Rect(0, 10, 100, 50), "Open Offer Wall")) {
			Debug.LogError(mediaID + "|" + identifier);
			AdService.openOfferWall(mediaID, identifier);
		}
		else if(GUI.Button( new Rect(0, 110, 100, 50), "openInterstitial")) {
			AdService.openInterstitial(mediaID);
		}
		else if(GUI.Button( new Rect(0, 210, 100, 50), "Open Offer Wall")) {
			AdService.openOfferWall(mediaID, identifier);
		}
		else if(GUI.Button( new Rect(0, 310, 100, 50), "Open Offer Wall")) {
			AdService.openOfferWall(mediaID, identifier);
		}
		
	}

}
