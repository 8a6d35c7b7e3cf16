/*
 * Plays one of two voice clips at random, stores startup flags in PlayerPrefs, then registers the
 * device by posting its UUID and, when there is one, a push device token. A successful reply
 * stores the returned user id through Me and loads GameSelectScene after 2.5 seconds; a failed one
 * only shows the socket error and the scene stays.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class SplashScene : MonoBehaviour {
	private HttpWrapper httpWrapper;

	public AudioClip audioClip1;
	public AudioClip audioClip2;
	private AudioSource audioSource;
	
	void Awake() {
	}
	
	void Start () {
		
		audioSource = gameObject.GetComponent<AudioSource>();
		int index = UnityEngine.Random.Range(0, 2);

		// The chosen clip index, 0 or 1, is saved under voice_rand_val.
		PlayerPrefs.SetInt ("voice_rand_val", index);

		if(index == 0)
		{
			audioSource.clip = audioClip1;
		}
		else
		{
			audioSource.clip = audioClip2;
		}

		audioSource.Play();
		
		PlayerPrefs.SetInt ("SELECT_CHARA", 1);

		Debug.Log ("SplashScene GameConfig.SelectCharaiD::::::"+GameConfig.SelectCharaiD);
		PlayerPrefs.SetInt ("start_voice", 1);


		string id=Guid.NewGuid().ToString();

		Debug.Log ("UUID :: " + id);

		WWWForm form = new WWWForm();
		Me me = new Me ();
		form.AddField ("uuid", me.getUuId());

		string result = string.Empty;
		NativeMethod.CallFuncA("LOVER:: IN JAVA");
		
		result = NativeMethod.getDeviceToken();
		
		if (result != null) {
			Debug.Log ("deviceToken NULL!!");
			form.AddField ("device_token", result);
		}

		Config config = new Config ();
		httpWrapper = GameObject.Find ("GameController").GetComponent<HttpWrapper> ();
		httpWrapper.POST(config.getSiteUrl()+"/"+GameConfig.ApiFileDir+"/t_user.php", form, new HttpWrapper.OnComplete(OnHttpRequestFinished));
	}

	void OnHttpRequestFinished (bool status, WWW www) {
		
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();

			return;
		}
		Debug.Log ("OnHttpRequestFinished");
		Debug.Log ("OnHttpRequestFinished" + status);
		
		Debug.Log ("OnHttpRequestFinished :: " + www.text );
		TUser[] resultDataArray = JsonMapper.ToObject<TUser[]> (www.text);


		Me me = new Me ();
		// Only the first returned record is used; an empty array throws here.
		me.setUserId (resultDataArray[0].user_id);

		StartCoroutine("startLevel");
		
	}
	public IEnumerator startLevel(){
		yield return new  WaitForSeconds(2.5f);		
		Application.LoadLevelAsync("GameSelectScene");
		yield return null; 
		
	}
}
