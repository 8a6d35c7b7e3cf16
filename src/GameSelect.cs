/*
 * Plays one of two voice clips if start_voice is set, makes sure a persistent title BGM copy
 * exists, and then asks the server for the user's point total. The GET goes through the
 * HttpWrapper on the GameCtl object. Its callback either shows a socket error popup or reads
 * user_game_point from the JSON reply and stores it with Me.setPoint.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DataUtils;
public class GameSelect : MonoBehaviour {
	public GameObject Bgm;
	public AudioClip audioClip1;
	public AudioClip audioClip2;
	AudioSource audioSource;
	HttpWrapper httpWrapper;
	void Start () {
		if (PlayerPrefs.GetInt("start_voice") == 1) {
			audioSource = gameObject.GetComponent<AudioSource>();
			
			int voiceRand = PlayerPrefs.GetInt("voice_rand_val", 0);
			
			if (voiceRand == 0) {
				audioSource.clip = audioClip1;
			} else {
				audioSource.clip = audioClip2;
			}
			audioSource.Play();
			// Resetting start_voice means the voice plays only on the first Start after the flag
			// was set to 1.
			PlayerPrefs.SetInt("start_voice",0);
		}
		// Instantiate adds a (Clone) suffix to its copies, so a new BGM object is created and kept
		// across scene loads only when no object with that name is found.
		var TitleBgm = GameObject.Find("TOPBGM(Clone)");
		if(TitleBgm == null){
			DontDestroyOnLoad(Instantiate(Bgm));
		}
		
		GetCurrentPoint();
		
	}

	void Update () {

	}
	
	public void GetCurrentPoint(){
		Config config = new Config();
		Me me = new Me();
		
		httpWrapper = GameObject.Find("GameCtl").GetComponent<HttpWrapper>();
		httpWrapper.GET(config.getPointUrl() + "userPoint/point?user_id=" + me.getUserId(),OnHttpRequestFinished);
	}
	
	void OnHttpRequestFinished(bool status, WWW www){
		
		Debug.Log("www::::" + www);
		
		if(status == false){
			ErrorPopUp errorPopUp = new ErrorPopUp();
			errorPopUp.viewSocketErrorPrefab();
			return;
		}

		if(www.text != null){
			Debug.Log (www.text);
			JsonData users = JsonMapper.ToObject(www.text);

			Me me = new Me();
			// A missing field or a non-integer value makes this throw, so the stored point is not
			// updated.
			int currentPoint = int.Parse(users["user_game_point"].ToString());
			me.setPoint(currentPoint);
		}
	}
}
