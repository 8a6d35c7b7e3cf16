using UnityEngine;
using LitJson;

public class BtnAds : MonoBehaviour {
    
    // Use this for initialization
    void Start () {

    }
    
    // Update is called once per frame
    void Update () {
    }

    public void ShowAdsList(){
        Singleton<ShopScreen>.Instance.ShowAdsList ();
    }

    /// <summary>
    /// Expects an active object named "Popup" to exist, because Find does not see inactive objects.
    /// </summary>
    public void ShowAdsListClosePopup(){
        var popup = GameObject.Find ("Popup");
        popup.SetActive (false);
        Singleton<ShopScreen>.Instance.ShowAdsList ();
    }
}
