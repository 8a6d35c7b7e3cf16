/*
 * Shows one row in the ad list: the campaign name and its first advertisement's name, each cut to
 * 10 characters, its points, and an icon loaded from the web. Tapping the row (ShowDetailAds)
 * hands the stored data to the shop screen singleton, which opens the detail view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
			
public class AdsObject : MonoBehaviour
{
    public Text nameText;
    public Text achievementText;
    public Text pointText;
    public RawImage iconImg;

    public AdsObjectData adsData;

    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {

    }

    public void InitViewObject(AdsObjectData data){
        adsData = data;

        if (adsData.name.Length > 10) {
            nameText.text = adsData.name.Substring (0, 10) + "...";
        } else {
            nameText.text = adsData.name;
        }

        // Only advertisements[0] is used; a campaign without any advertisements throws here.
        string achievement = adsData.advertisements [0].name;
        if (achievement.Length > 10) {
            achievement = achievement.Substring (0, 10) + "...";
        }
        achievementText.text = achievement;
        pointText.text = adsData.advertisements [0].point.ToString () + "pt";
        StartCoroutine (LoadIcon(adsData.icon));
    }

    public void ShowDetailAds () {
        Singleton<ShopScreen>.Instance.ShowAdsDetail(adsData);
    }

    public IEnumerator LoadIcon(string url){
        WWW www = new WWW (url);
        yield return www;
        if (www.error != null) {
            // A failed download retries after a few seconds.
            yield return new WaitForSeconds (3f);
            // Retries with adsData.icon, the same value InitViewObject passed in, every 3 seconds
            // until a download succeeds.
            StartCoroutine (LoadIcon (adsData.icon));
        } else {
            iconImg.texture = www.texture;
        }
    }
}
