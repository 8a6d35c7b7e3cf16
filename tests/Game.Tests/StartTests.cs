/*
 * Drives the start-up screens through Host and Engine, from the splash, game select and top menu
 * to recommendations, point detail and screenshots. Each test starts at a named scene, acts
 * through clicks, presses or simulated time, then checks the scene that loaded, the text collected
 * in Host.Screen, and values in PlayerPrefs or GameConfig. Pairs passed to Host.Start are keys
 * that the assertions later read back through PlayerPrefs.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void SignInKeepsTheAnsweredUserAndLoadsGameSelectLater()
    {
        Host.Start("SplashScene");
        var started = Time.time;
        Assert.True(Host.Loaded("GameSelectScene"));
        // By the time GameSelectScene counts as loaded, game time must have moved on at least 2.5
        // seconds since the splash started.
        Assert.True(Time.time - started >= 2.5f);
        var rand = PlayerPrefs.GetInt("voice_rand_val");
        // The greeting index is one more than the stored random value, so a voice_rand_val of 0
        // expects greeting1.
        Assert.Contains("sound greeting" + (rand + 1), Host.Screen);
        Assert.Equal(1, GameConfig.SelectCharaiD);
        Assert.Equal(400, Host.Points(new Me().getUserId()));
    }

    [Fact]
    public void GameSelectGreetsOnceStartsTheMusicOnceAndKeepsThePoints()
    {
        Host.Start("GameSelectScene", ("start_voice", 1), ("voice_rand_val", 1), ("userId", Host.NewUser()));
        // The points must settle at 400 before the reload, so that the reload can be shown not to
        // change them.
        Assert.True(Host.RunUntil(() => new Me().getPoint() == 400));
        Application.LoadLevel("GameSelectScene");
        Engine.Run(0.3f);

        // Even after two loads, the welcome2 sound and the playing TOPBGM clone must each appear
        // only once, and start_voice must be cleared to 0.
        Assert.Single(Regex.Matches(Host.Screen, "sound welcome2"));
        Assert.Single(Regex.Matches(Engine.Show(), @"TOPBGM\(Clone\) playing=TOPBGM"));
        Assert.Equal(0, PlayerPrefs.GetInt("start_voice"));
    }

    [Fact]
    public void AServerErrorShowsTheErrorPopupThatATouchRemoves()
    {
        // A user id that does not exist must raise the Error popup, and the points must stay at 0.
        Host.Start("GameSelectScene", ("userId", "no-such-user"));
        Assert.True(Host.RunUntil(() => Host.Find("Error(Clone)") != null));
        Host.Press("Error(Clone)");
        Assert.Null(Host.Find("Error(Clone)"));
        Assert.Equal(0, new Me().getPoint());
    }

    [Fact]
    public void TheChosenCharacterIsKeptAndANewUserGoesToRecommendations()
    {
        Host.Start("GameSelectScene", ("userId", Host.NewUser()));
        // This click both loads TopScene and records character 2 in GameConfig.
        Host.Click("BtnSelectChara/SelectChara2");
        Assert.True(Host.Loaded("TopScene"));
        Assert.Equal(2, GameConfig.SelectCharaiD);

        Application.LoadLevel("GameSelectScene");
        Assert.True(Host.Loaded("GameSelectScene"));
        Host.Click("BtnSelectChara/SelectNewChara");
        Assert.True(Host.Loaded("RecommendScene"));
    }

    [Fact]
    public void SpriteButtonsLeadToTheScenesTheyName()
    {
        Host.Start("TopScene", ("SELECT_CHARA", 1), ("userId", Host.NewUser()));
        // Each pair names a button and the scene it must load.
        var buttons = new[] { ("BtnTopShop", "ShopScene"), ("BtnTopMemorial", "MemorialScene"), ("BtnTopProfile", "ProfileScene"),
            ("BtnTopOsusume", "RecommendScene"), ("BtnKabedonChange", "AreaSelect"), ("BtnPointInfo", "PointDetailScene"),
            ("BtnGameSelectBack", "GameSelectScene") };
        foreach (var (button, scene) in buttons)
        {
            Host.Press(button);
            Assert.True(Host.Loaded(scene), button);
            // Returning to TopScene after every press lets the next button be found again.
            Application.LoadLevel("TopScene");
            Assert.True(Host.Loaded("TopScene"));
        }
        Application.LoadLevel("PrologueScene");
        Assert.True(Host.Loaded("PrologueScene"));
        Host.Press("BtnPrologueSkip");
        Assert.True(Host.Loaded("KabedonScene"));
    }

    [Fact]
    public void PointDetailShowsTheDeviceUuid()
    {
        Host.Start("PointDetailScene", ("uuid", "device-uuid-1"));
        Engine.Run(0.1f);
        Assert.Equal("device-uuid-1", Host.Text("PointDetailScene/Uuid"));
    }

    [Fact]
    public void BannersOpenTheirLinksAndTheSampleDoesNotPlayOverItself()
    {
        Host.Start("RecommendScene");
        Host.Click("Banner1");
        Host.Click("Banner2");
        Host.Click("Banner3");
        Host.Click("BtnSample");
        // The second click must not start a second copy of the sample sound.
        Host.Click("BtnSample");

        Assert.Contains("open URL https://itunes.apple.com/us/app/story-app/id000000000?l=ja&ls=1&mt=8", Host.Screen);
        Assert.Contains("open URL https://itunes.apple.com/us/app/sample-app-two/id000000001?l=ja&ls=1&mt=8", Host.Screen);
        Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.example.puzzle", Host.Screen);
        // A further store id must not appear among the opened links.
        Assert.DoesNotContain("id=com.talvito.storyapp", Host.Screen);
        Assert.Single(Regex.Matches(Host.Screen, "sound sample"));
    }

    [Fact]
    public void AScreenshotIsAScreenSizedPicture()
    {
        Host.Start("TopScene");
        Texture2D shot = null;
        // The callback captures the texture, and RunUntil with a limit of 1 gives it that long to
        // arrive.
        SA_ScreenShotMaker.instance.OnScreenshotReady = tex => shot = tex;
        SA_ScreenShotMaker.instance.GetScreenshot();
        Assert.True(Host.RunUntil(() => shot != null, 1));
        Assert.Equal((Screen.width, Screen.height), (shot.width, shot.height));
    }
}
