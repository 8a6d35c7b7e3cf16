/*
 * Sets up the ad service once in sandbox mode when the singleton wakes, using siteID and siteKey.
 * OpenOfferWall later opens the service's offer wall with mediaID and the user id from getUserId.
 */
using UnityEngine;

public class AppDriverManager : Singleton<AppDriverManager>
{
	int siteID = 0; // YOUR_SITE_ID
	string siteKey = "YOUR_SITE_KEY";
	int mediaID = 0; // YOUR_MEDIA_ID
	// Use this for initialization
	void Awake()
	{
		base.Awake();
		InitAppDriver();
	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void OpenOfferWall(){
		Me me = new Me ();
		string userid=me.getUserId ();
		ADA.Unity.AdService.openOfferWall(mediaID , userid );
	}
	public void InitAppDriver(){
		ADA.Unity.AdService.SetupInSandboxMode(siteID, siteKey);	
	}
}
