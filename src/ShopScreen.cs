/*
 * Singleton that switches the shop between three views: item list, ad list and ad detail. type
 * records the current view, and Back uses it to step one level back: detail to ad list, ad list to
 * items, and items to TopScene. Each Show method hides the other views' headers and controllers
 * and shows its own, and ShowBottom refreshes the user's points.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopScreen : Singleton<ShopScreen>
{
    private HttpWrapper httpWrapper;
    public ShopAdsController adsController;
    public ShopAdsDetailController adsDetailController;
    public ShopScrollView shopItem;
    public ShopType type;

    public GameObject bottomObj;
    public GameObject pointObj;
    public GameObject adsHeader;
    public GameObject shopHeader;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake ()
    {

        // The base Awake is called explicitly because this method hides it.
        base.Awake ();
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start ()
    {
        // Starts in the item view, so Back from here leaves the shop.
        type = ShopType.ITEM;


    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update ()
    {
    }

    public void ShowAdsList () {
        type = ShopType.ADS;
        HideShopHeader ();
        // Requests page 1 again every time the ad list is shown, including on Back from the detail
        // view.
        adsController.InitAdsList ();
        shopItem.HideShop ();
        adsDetailController.HideAdsDetail ();

        HideBottom ();
        HideShopHeader ();
        ShowAdsHeader ();
    }

    public void HideBottom () {
        bottomObj.SetActive (false);
        pointObj.SetActive (false);
    }

    public void HideAdsHeader () {
        adsHeader.SetActive (false);
    }

    public void HideShopHeader () {
        shopHeader.SetActive (false);
    }

    public void ShowAdsHeader () {
        adsHeader.SetActive (true);
    }

    public void ShowShopItemHeader () {
        shopHeader.SetActive (true);
    }

    public void ShowBottom () {
        bottomObj.SetActive (true);
        pointObj.SetActive (true);
        pointObj.GetComponent<ShopUserPoint> ().InitPoint ();
    }

    public void ShowShopItem () {
        type = ShopType.ITEM;
        shopItem.ShowShop ();
        HideAdsHeader ();
        ShowBottom ();
        ShowShopItemHeader ();
    }

    public void ShowAdsDetail (AdsObjectData data) {
        type = ShopType.DETAIL_ADS;
        HideShopHeader ();
        ShowAdsHeader ();

        adsDetailController.CreateAdsDetailGameObject (data);
        // The list rows are destroyed once the detail is built; going back reloads them from the
        // server.
        adsController.HideAdsList ();
    }

    public void Back(){
        if (type == ShopType.DETAIL_ADS) {
            ShowAdsList ();
            adsDetailController.HideAdsDetail ();
        } else if (type == ShopType.ADS) {
            ShowShopItem ();
            adsController.HideAdsList ();
        } else {
            // Any other type, ITEM included, leaves the shop for TopScene.
            Application.LoadLevel("TopScene");
        }
    }
    
}
