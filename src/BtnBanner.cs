/*
 * Opens a banner's link in the system browser, after swapping two particular store-listing URLs
 * for fixed replacement URLs by exact string match.
 */
using UnityEngine;
using LitJson;

public class BtnBanner : MonoBehaviour {
    // Use this for initialization
    void Start () {
        

    }
    
    // Update is called once per frame
    void Update () {
    }

    public void OnClick(string url){
        // CompareTo returns 0 only when the strings are equal, so any other URL, including one
        // with extra query text, passes through unchanged.
        if (url.CompareTo("https://play.google.com/store/apps/details?id=com.talvito.storyapp") == 0) {
            url = "https://itunes.apple.com/us/app/story-app/id000000000?l=ja&ls=1&mt=8";
        }

        if (url.CompareTo("https://play.google.com/store/apps/details?id=com.dordazo.shikigamics") == 0) {
            url = "https://itunes.apple.com/us/app/sample-app-two/id000000001?l=ja&ls=1&mt=8";
        }
        Debug.Log("BtnBanner OnClick :: " + url);
        Application.OpenURL (url);
    }

}
