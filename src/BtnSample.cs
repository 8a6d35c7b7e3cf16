using UnityEngine;
using LitJson;

public class BtnSample : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClick(string url){
        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
        // The url argument is ignored, and a click while the sound is still playing does not
        // restart it.
        if(!audio.isPlaying){
            audio.Play();
        }
    }
}
