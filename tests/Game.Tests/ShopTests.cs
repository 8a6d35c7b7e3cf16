/*
 * Drives the shop scene end to end: each test starts it for a fresh user with chosen preferences,
 * waits until the product list and a balance of 400 points show, then clicks or presses interface
 * objects and checks texts, sprites, which objects are active, saved PlayerPrefs keys, the user's
 * points on the service and text written to Host.Screen. Store results are fed in by hand through
 * IOSInAppPurchaseManager.ReportTransaction, and the ad offer list is paged, opened and left again
 * with its back buttons.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// A path counts as active whenever Host.Find returns something for it.
    /// </summary>
    static bool Active(string path) { return Host.Find(path) != null; }

    static string OpenShop(params (string key, object value)[] prefs)
    {
        var user = Host.NewUser();
        // The caller's preferences come first, followed by SELECT_CHARA 1 and the new user's id;
        // the wait needs story_4's title and a UserPoint text of 400, so every test begins with
        // 400 points.
        Host.Start("ShopScene", prefs.Concat(new (string, object)[] { ("SELECT_CHARA", 1), ("userId", user) }).ToArray());
        Assert.True(Host.RunUntil(() => Active("story_4/ItemTitleText") && Host.Text("UserPoint") == "400"));
        return user;
    }

    [Fact]
    public void TheShopListsTheProductsWithPricesOwnedLookSampleAndPoints()
    {
        // Setting story_2 to 1 before the scene opens marks that product as owned, which the
        // purchased sprite and the dead free-buy button below check.
        OpenShop(("story_2", 1));
        Assert.Equal("屋上の約束", Host.Text("story_3/ItemTitleText"));
        Assert.Equal("「屋上の約束」のボイスとストーリー", Host.Text("story_3/ItemText"));
        // story_1 shows an empty price text, while story_3 and story_4 show their prices in yen.
        Assert.Equal(("", "100円", "500円"), (Host.Text("story_1/ItemPriceText"), Host.Text("story_3/ItemPriceText"), Host.Text("story_4/ItemPriceText")));
        Assert.Equal("thum_3", Host.Sprite("story_3/Icon").name);
        Assert.Equal("purchased", Host.Sprite("story_2/BuyButton").name);
        Assert.True(Active("story_2/FreeBuyButtonDead"));
        Assert.False(Active("story_2/FreeBuyButton"));
        Assert.True(Active("story_3/FreeBuyButton"));
        Assert.False(Active("story_1/ListenButton"));
        Assert.True(Active("Bottom/EventTitle") && Active("Bottom/EventGetPoint") && !Active("Bottom/GetPoint"));

        // Two clicks on the same listen button must play voice_3 only once, which the single match
        // in Host.Screen proves.
        Host.Click("story_3/ListenButton");
        Host.Click("story_3/ListenButton");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Host.Screen, "sound voice_3"));

        // Restarting with another character and a new user, then running a second, must leave no
        // loading2 clone active.
        Host.Start("ShopScene", ("SELECT_CHARA", 3), ("userId", Host.NewUser()));
        Engine.Run(1);
        Assert.False(Active("loading2(Clone)"));
    }

    [Fact]
    public void PointsUnlockAProductOnceAndAShortBalanceUnlocksNothing()
    {
        var user = OpenShop();
        Host.Click("story_3/FreeBuyButton");
        Assert.Equal("屋上の約束を100ptで\n開放しますか？", Host.Text("Popup/PopupText"));
        // Button02 cancels: the popup closes and nothing is spent, which the 300 below confirms,
        // since only the second try is paid.
        Host.Click("Popup/Button02");
        Assert.False(Active("Popup"));
        Host.Click("story_3/FreeBuyButton");
        Host.Click("Popup/Button01");
        Assert.True(Host.RunUntil(() => Host.Text("Popup/PopupText") == "屋上の約束を開放しました。"));
        Engine.Run(0.5f);
        // 400 points minus the 100 shown in the confirmation leave 300, both on the service and in
        // the UserPoint text.
        Assert.Equal(300, Host.Points(user));
        Assert.Equal("300", Host.Text("UserPoint"));
        Assert.Equal(1, PlayerPrefs.GetInt("story_3"));
        Assert.Equal("purchased", Host.Sprite("story_3/BuyButton").name);
        Host.Click("Popup/Button03");
        Assert.False(Active("Popup"));

        // With 300 points left story_4 cannot be unlocked: the balance stays 300 and no story_4
        // key is saved.
        Host.Click("story_4/FreeBuyButton");
        Host.Click("Popup/Button01");
        Assert.True(Host.RunUntil(() => Host.Text("Popup/PopupText") == "ポイントが足りないので、\n文化祭の夜を開放できません。"));
        Assert.Equal(300, Host.Points(user));
        Assert.False(PlayerPrefs.HasKey("story_4"));
    }

    [Fact]
    public void BuyingAndRestoringUnlockOnlyWhatTheStoreReports()
    {
        OpenShop();
        // Buying and restoring only ask the store, as the requestPurchase and restore lines show;
        // nothing unlocks until a transaction is reported.
        Host.Click("story_4/BuyButton");
        Host.Click("Bottom/Restore");
        Host.Press("Bottom/BtnRestore");
        Engine.Run(0.5f);
        Assert.Contains("currentActivity.requestPurchase(story_4)", Host.Screen);
        Assert.Contains("currentActivity.restore()", Host.Screen);
        Assert.False(PlayerPrefs.HasKey("story_4"));
        Assert.Equal("buy", Host.Sprite("story_4/BuyButton").name);

        // A Restored report for story_4 brings up RestoreSuccess and a Purchased report for
        // story_3 brings up PurchaseSuccess, and each saves its product key as 1.
        IOSInAppPurchaseManager.instance.ReportTransaction(new IOSStoreKitResponse { productIdentifier = "story_4", state = InAppPurchaseState.Restored });
        Assert.True(Active("RestoreSuccess(Clone)"));
        Host.Click("story_3/BuyButton");
        IOSInAppPurchaseManager.instance.ReportTransaction(new IOSStoreKitResponse { productIdentifier = "story_3", state = InAppPurchaseState.Purchased });
        Assert.True(Active("PurchaseSuccess(Clone)"));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("story_3"), PlayerPrefs.GetInt("story_4")));
        Assert.Equal("purchased", Host.Sprite("story_3/BuyButton").name);
        Assert.True(Active("story_4/FreeBuyButtonDead"));
        Host.Press("PurchaseSuccess(Clone)");
        Assert.False(Active("PurchaseSuccess(Clone)"));
    }

    [Fact]
    public void ATweetUnlocksItsProduct()
    {
        OpenShop();
        // The checks follow the click with no run in between, so the tweet intent opens and
        // story_2 is saved and shown as purchased at once.
        Host.Click("story_2/BuyButton");
        Assert.Contains("open URL http://twitter.com/intent/tweet?text=", Host.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("story_2"));
        Assert.Equal("purchased", Host.Sprite("story_2/BuyButton").name);
        Assert.True(Active("story_2/FreeBuyButtonDead"));
    }

    [Fact]
    public void OffersListByPagesOpenTheirDetailAndBackGoesDetailListItemsTop()
    {
        var user = OpenShop();
        Host.Down("ad_2.png");
        Host.Click("Bottom/EventGetPoint");
        // The first page holds ten offers and a LoadMore entry with a scroll height of 2100; the
        // second page brings twelve offers, removes LoadMore and makes the height 2400.
        Assert.True(Host.RunUntil(() => Active("Grid/10_adsObject")));
        Assert.True(Active("Grid/LoadMore"));
        Assert.Equal(2100f, Host.Find("AdsList/ScrollContents").GetComponent<RectTransform>().sizeDelta.y);
        // The expected texts cut a long name or achievement to ten characters followed by "...",
        // while a short name such as the second one stays whole.
        Assert.Equal("アプリ1 インストー...", Host.Text("01_adsObject/Name"));
        Assert.Equal(("アプリ2", "インストールして起動...", "70pt"), (Host.Text("02_adsObject/Name"), Host.Text("02_adsObject/Achievement"), Host.Text("02_adsObject/Point")));
        Assert.True(Host.RunUntil(() => Host.Find("02_adsObject/Icon").GetComponent<UnityEngine.UI.RawImage>().texture != null));
        Assert.Equal(120, Host.Find("02_adsObject/Icon").GetComponent<UnityEngine.UI.RawImage>().texture.width);
        // One more second may request the icon at most ten more times, and at most two more once
        // the detail is open.
        var asked = Host.Requests("ad_2.png");
        Engine.Run(1);
        Assert.InRange(Host.Requests("ad_2.png") - asked, 0, 10);

        Host.Click("Grid/LoadMore");
        Assert.True(Host.RunUntil(() => Active("Grid/12_adsObject")));
        Assert.False(Active("Grid/LoadMore"));
        Assert.Equal(2400f, Host.Find("AdsList/ScrollContents").GetComponent<RectTransform>().sizeDelta.y);

        // Opening the third offer shows its detail, with a scroll height of 600.
        Host.Click("03_adsObject");
        Assert.True(Active("AdsDetailObject(Clone)"));
        Assert.Equal("アプリ3 インストー...", Host.Text("AdsDetailObject(Clone)/Bg/Name"));
        Assert.Equal(600f, Host.Find("AdsDetail/ScrollContents").GetComponent<RectTransform>().sizeDelta.y);
        asked = Host.Requests("ad_2.png");
        Engine.Run(1);
        Assert.InRange(Host.Requests("ad_2.png") - asked, 0, 2);
        // The install button opens the offer's install page with campaign 3 and the current user's
        // id.
        Host.Click("AdsDetailObject(Clone)/Bg/Notice/InstallButton");
        Assert.Contains("open URL http://ads.example/install?campaign=3&uid=" + user, Host.Screen);

        // Each press goes back one level: detail to list, list to the shop's products, and the
        // shop header's back button to TopScene.
        Host.Press("AdsHeader/BtnBackAds");
        Assert.True(Host.RunUntil(() => Active("Grid/10_adsObject") && !Active("AdsDetailObject(Clone)")));
        Host.Press("AdsHeader/BtnBackAds");
        Assert.True(Host.RunUntil(() => Active("ShopScrollView/ScrollContents/Grid/story_1")));
        Assert.False(Active("AdsList"));
        Host.Press("ShopHeader/BtnBackAds");
        Assert.True(Host.Loaded("TopScene"));
    }

    [Fact]
    public void TheOfferWallAndInterstitialOpenThroughTheAdServiceSetUpInSandbox()
    {
        var user = OpenShop();
        // The offer wall first sets up the ad service in sandbox mode and then opens for media 0
        // and the current user.
        Host.Click("Bottom/OfferWall");
        Assert.Contains("ad service: set up (sandbox, site 0, key YOUR_SITE_KEY)", Host.Screen);
        Assert.Contains("ad service: offer wall for media 0, user " + user, Host.Screen);

        // In the TestAppDriver scene the two clicks, each with a short run around it, must open
        // the offer wall for a fixed tester user and an interstitial.
        Application.LoadLevel("TestAppDriver");
        Assert.True(Host.Loaded("TestAppDriver"));
        Engine.Run(0.1f);
        Engine.Click(10, 20);
        Engine.Run(0.1f);
        Engine.Click(10, 120);
        Engine.Run(0.1f);
        Assert.Contains("ad service: offer wall for media 0, user tester@shop.example", Host.Screen);
        Assert.Contains("ad service: interstitial for media 0", Host.Screen);
    }
}
