// The scenes, as the editor would hold them: the objects the scripts find by name, the fields a
// scene sets (clips and sprites as blank named placeholders, prefabs from Resources), and the UI
// buttons wired to what the scene calls. Scenes are not written for the engine: this builds them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Build turns a scene name into a fresh set of GameObjects: each case creates objects through Obj,
/// attaches scripts, fills their fields and, where a script needs UI, binds Button listeners to its
/// methods. A name with no matching case builds nothing. The helpers share one path: Obj makes and
/// optionally parents an object, UIButton puts a Button on a new or given object, PointButton and
/// Banner keep script and Button on one object, and SpriteButton sets sprite fields by reflection.
/// The shop scene is built in BuildShop, which also leaves several panels inactive at the start.
/// </summary>
public static class Scenes
{
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "SplashScene":
                // Each scene creates its own HttpWrapper holder, and the holder's name varies
                // (GameController here, GameCtl and Controller in other scenes); keep each name
                // exactly as written.
                Obj("GameController").AddComponent<HttpWrapper>();
                var splash = Obj("SplashScene").AddComponent<SplashScene>();
                splash.gameObject.AddComponent<AudioSource>();
                splash.audioClip1 = new AudioClip("greeting1", 2);
                splash.audioClip2 = new AudioClip("greeting2", 2);
                break;
            case "GameSelectScene":
                Obj("GameCtl").AddComponent<HttpWrapper>();
                var select = Obj("GameSelect").AddComponent<GameSelect>();
                select.gameObject.AddComponent<AudioSource>();
                select.audioClip1 = new AudioClip("welcome1", 2);
                select.audioClip2 = new AudioClip("welcome2", 2);
                // Casting a null Resources.Load result gives null, so a missing TOPBGM prefab
                // leaves Bgm null instead of throwing here.
                select.Bgm = (GameObject)Resources.Load("TOPBGM");
                var chara = Obj("BtnSelectChara").AddComponent<BtnSelectChara>();
                // The three selection buttons become children of the BtnSelectChara object, each
                // bound to one of its methods.
                UIButton("SelectChara1", chara.transform, chara.SelectChara1);
                UIButton("SelectChara2", chara.transform, chara.SelectChara2);
                UIButton("SelectNewChara", chara.transform, chara.SelectNewChara);
                break;
            case "TopScene":
                SpriteButton<BtnTopShop>("BtnTopShop");
                SpriteButton<BtnTopMemorial>("BtnTopMemorial");
                SpriteButton<BtnTopProfile>("BtnTopProfile");
                SpriteButton<BtnTopOsusume>("BtnTopOsusume");
                SpriteButton<BtnKabedonChange>("BtnKabedonChange");
                SpriteButton<BtnPointInfo>("BtnPointInfo");
                SpriteButton<BtnGameSelectBack>("BtnGameSelectBack");
                Obj("BGM").AddComponent<BGM>();
                break;
            case "RecommendScene":
                SpriteButton<BtnRecommendBack>("BtnRecommendBack");
                Banner("Banner1", "https://play.google.com/store/apps/details?id=com.talvito.storyapp");
                Banner("Banner2", "https://play.google.com/store/apps/details?id=com.dordazo.shikigamics");
                Banner("Banner3", "https://play.google.com/store/apps/details?id=com.example.puzzle");
                var sample = Obj("BtnSample").AddComponent<BtnSample>();
                // The clip is assigned and playOnAwake is then turned off, so the sample sound
                // waits for a click rather than playing when the object wakes.
                sample.gameObject.AddComponent<AudioSource>().clip = new AudioClip("sample", 3);
                sample.gameObject.GetComponent<AudioSource>().playOnAwake = false;
                // Passing sample.gameObject makes UIButton put the Button on that same object, so
                // the name and null parent go unused; a click calls OnClick with an empty string.
                UIButton("BtnSample", null, () => sample.OnClick(""), sample.gameObject);
                break;
            case "AreaSelect":
                Obj("Controller").AddComponent<HttpWrapper>();
                var area = Obj("AreaSelectScrollView").AddComponent<AreaSelectScrollView>();
                area.gameObject.AddComponent<AssetBundleDownload>();
                // ScrollContents gets its RectTransform at creation and sits under the scroll
                // view, and Grid is created under ScrollContents.
                area.ScrollContents = Obj("ScrollContents", area.transform, typeof(RectTransform));
                area.Grid = Obj("Grid", area.ScrollContents.transform);
                // The back button reuses the BtnPrologueBack script under the name BtnBack, so its
                // sprites are named BtnBack_standby and BtnBack_hold.
                SpriteButton<BtnPrologueBack>("BtnBack");
                break;
            case "PrologueScene":
                Obj("Controller").AddComponent<HttpWrapper>();
                var prologue = Obj("PrologueScrollView").AddComponent<PrologueScrollView>();
                prologue.gameObject.AddComponent<AssetBundleDownload>();
                // Story, CharaNamePlate and btnTap are children of the scroll view; CharaName is
                // nested one level deeper, under the name plate.
                prologue.Story = Obj("Story", prologue.transform).AddComponent<Text>();
                prologue.CharaNamePlate = Obj("CharaNamePlate", prologue.transform, typeof(Image));
                prologue.CharaName = Obj("CharaName", prologue.CharaNamePlate.transform).AddComponent<Text>();
                prologue.btnTap = Obj("btnTap", prologue.transform, typeof(Animator));
                Obj("voice_1_bg", null, typeof(SpriteRenderer));
                SpriteButton<BtnPrologueSkip>("BtnPrologueSkip");
                SpriteButton<BtnPrologueBack>("BtnPrologueBack");
                SpriteButton<BtnPrologue>("BtnPrologue");
                break;
            case "KabedonScene":
                Obj("Controller").AddComponent<HttpWrapper>();
                // Obj adds AudioSource and AssetBundleDownload first, so both already exist on the
                // object when KabedonScene is added.
                Obj("KabedonScene", null, typeof(AudioSource), typeof(AssetBundleDownload)).AddComponent<KabedonScene>();
                Obj("TapButton", null, typeof(Animator));
                // The Animator is added after CharactorAnime on Kabedon, and its three event
                // fields are filled at once: flag isKabedon, delay 0.5, function
                // OnAnimetionDidFinish.
                var kabedon = Obj("Kabedon", null, typeof(CharactorAnime)).AddComponent<Animator>();
                kabedon.eventFlag = "isKabedon";
                kabedon.eventDelay = 0.5f;
                kabedon.eventFunction = "OnAnimetionDidFinish";
                // Both character renderers are children of Kabedon, so deactivating Kabedon hides
                // them too.
                Obj("Charactor", kabedon.transform, typeof(SpriteRenderer));
                Obj("Charactor2", kabedon.transform, typeof(SpriteRenderer));
                SpriteButton<BtnKabedonChange>("BtnKabedonChange");
                break;
            case "MemorialScene":
                Obj("Controller").AddComponent<HttpWrapper>();
                var memorial = Obj("MemorialScrollView", null, typeof(AudioSource), typeof(AssetBundleDownload)).AddComponent<MemorialScrollView>();
                memorial.ScrollContents = Obj("ScrollContents", memorial.transform, typeof(RectTransform));
                memorial.BuyBlockPrefab = (GameObject)Resources.Load("BuyBlock");
                memorial.VoiceBlockPrefab = (GameObject)Resources.Load("VoiceBlock");
                memorial.startButton = new Sprite("play");
                memorial.stopButton = new Sprite("stop");
                memorial.PurchasedSprite = new Sprite("purchased");
                memorial.PurchaseTwitterSprite = new Sprite("tweet");
                SpriteButton<BtnPrologueBack>("BtnBack");
                break;
            case "ProfileScene":
                Obj("ProfileScene", null, typeof(AssetBundleDownload)).AddComponent<ProfileScene>();
                Obj("ToSceneImage", null, typeof(SpriteRenderer));
                SpriteButton<BtnPrologueBack>("BtnBack");
                break;
            case "ShopScene":
                BuildShop();
                break;
            case "PointDetailScene":
                var detail = Obj("PointDetailScene").AddComponent<PointDetailScene>();
                detail.uuid = Obj("Uuid", detail.transform).AddComponent<Text>();
                SpriteButton<BtnBackShop>("BtnBackShop");
                break;
            case "TestAppDriver":
                Obj("TestAppDriver").AddComponent<TestAppDriver>();
                var push = Obj("ButtonPush").AddComponent<ButtonPush>();
                UIButton("ButtonPush", null, push.Test, push.gameObject);
                break;
        }
    }

    /// <summary>
    /// ShopScreen receives the scroll view, ads list, ads detail, headers, bottom bar and point
    /// display through its fields; ShopScrollView receives its popup, point buttons and event
    /// title.
    /// </summary>
    static void BuildShop()
    {
        var controller = Obj("Controller");
        controller.AddComponent<HttpWrapper>();
        controller.AddComponent<AppDriverManager>();
        var screen = Obj("ShopScreen").AddComponent<ShopScreen>();

        var shop = Obj("ShopScrollView", null, typeof(AssetBundleDownload), typeof(AudioSource)).AddComponent<ShopScrollView>();
        shop.ScrollContents = Obj("ScrollContents", shop.transform, typeof(RectTransform));
        shop.Grid = Obj("Grid", shop.ScrollContents.transform);
        shop.ButtonPrefab = (GameObject)Resources.Load("ShopItem");
        shop.PurchasedSprite = new Sprite("purchased");
        shop.PurchaseTwitterSprite = new Sprite("tweet");
        shop.PurchaseSuccesss = (GameObject)Resources.Load("PurchaseSuccess");
        shop.ReStoreSuccesss = (GameObject)Resources.Load("RestoreSuccess");
        screen.shopItem = shop;

        var popup = Obj("Popup").AddComponent<ShopPopup>();
        popup.popupText = Obj("PopupText", popup.transform).AddComponent<Text>();
        // A null action adds no listener, so Button01 and Button02 start with none.
        popup.button01 = UIButton("Button01", popup.transform, null);
        popup.button02 = UIButton("Button02", popup.transform, null);
        popup.button03 = UIButton("Button03", popup.transform, popup.ClickButton01);
        // The popup is turned off only after its text and buttons exist, so its whole subtree
        // starts inactive.
        popup.gameObject.SetActive(false);
        shop.shopPopup = popup;

        var ads = Obj("AdsList").AddComponent<ShopAdsController>();
        // Obj returns the GameObject, so the RectTransform it added is fetched back with
        // GetComponent; that RectTransform then serves as the Grid's parent.
        ads.scrollContents = Obj("ScrollContents", ads.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        ads.gridParent = Obj("Grid", ads.scrollContents).transform;
        // LoadMore is a child of the grid, and the controller keeps its GameObject rather than the
        // Button.
        ads.loadMoreObj = UIButton("LoadMore", ads.gridParent, ads.LoadMore).gameObject;
        ads.gameObject.SetActive(false);
        screen.adsController = ads;

        var adsDetail = Obj("AdsDetail").AddComponent<ShopAdsDetailController>();
        adsDetail.scrollContents = Obj("ScrollContents", adsDetail.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        adsDetail.gridDetailParent = Obj("Grid", adsDetail.scrollContents).transform;
        adsDetail.gameObject.SetActive(false);
        screen.adsDetailController = adsDetail;

        screen.shopHeader = Obj("ShopHeader");
        // Each header gets its own child named BtnBackAds, with the script added through Obj and
        // no Button component.
        Obj("BtnBackAds", screen.shopHeader.transform, typeof(BtnBackAds));
        screen.adsHeader = Obj("AdsHeader");
        Obj("BtnBackAds", screen.adsHeader.transform, typeof(BtnBackAds));
        // Only the shop header is visible at first; the ads header, ads list and ads detail all
        // start inactive.
        screen.adsHeader.SetActive(false);

        screen.bottomObj = Obj("Bottom");
        shop.normal_get_point_btn = PointButton("GetPoint", screen.bottomObj.transform);
        shop.event_get_point_btn = PointButton("EventGetPoint", screen.bottomObj.transform);
        shop.event_title = Obj("EventTitle", screen.bottomObj.transform, typeof(Image));
        shop.event_title.GetComponent<Image>().sprite = new Sprite("point_event");
        // The bottom bar holds two restore controls: a sprite button carrying the BtnRestore
        // script, and a UI Button named Restore that calls startRestore.
        SpriteButton<BtnRestore>("BtnRestore", screen.bottomObj.transform);
        UIButton("Restore", screen.bottomObj.transform, shop.startRestore);
        UIButton("OfferWall", screen.bottomObj.transform, shop.OpenOfferWall);
        screen.pointObj = Obj("UserPoint", null, typeof(Text), typeof(ShopUserPoint));
    }

    /// <summary>
    /// Creates a named object, parents it only when parent is non-null, and adds each listed
    /// component in the given order; with none listed it returns a bare object.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, params System.Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// When go is given, name and parent are ignored and the Button goes onto go; otherwise a new
    /// object is made. For example, UIButton("X", t, f) creates X under t, with f as its click
    /// listener.
    /// </summary>
    static Button UIButton(string name, Transform parent, UnityAction onClick, GameObject go = null)
    {
        var button = (go ?? Obj(name, parent)).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject PointButton(string name, Transform parent)
    {
        var go = Obj(name, parent);
        // go is passed back in, so the Button lands on the object that already holds BtnAds
        // instead of on a second object with the same name.
        UIButton(name, parent, go.AddComponent<BtnAds>().ShowAdsList, go);
        return go;
    }

    static void Banner(string name, string url)
    {
        var banner = Obj(name).AddComponent<BtnBanner>();
        UIButton(name, null, () => banner.OnClick(url), banner.gameObject);
    }

    // A sprite button: its renderer showing the standby sprite, and the script's two sprites.
    static void SpriteButton<T>(string name, Transform parent = null) where T : MonoBehaviour
    {
        var go = Obj(name, parent);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name + "_standby");
        var script = go.AddComponent<T>();
        // GetField finds only public fields, and ?. skips any name the script lacks; for
        // "BtnBack", HoldSprite gets BtnBack_hold and StandbySprite gets BtnBack_standby.
        foreach (var field in new[] { "StandbySprite", "HoldSprite" })
            typeof(T).GetField(field)?.SetValue(script, new Sprite(name + (field == "HoldSprite" ? "_hold" : "_standby")));
    }
}
