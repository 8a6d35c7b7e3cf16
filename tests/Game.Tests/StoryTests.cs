/*
 * Drives the story screens (area select, prologue, kabedon voices, memories and profile) through
 * Host, and checks what they load, show, play and store. LoadingCounts samples the loading bar's
 * text on every frame, so a test can assert which "(n/total)" steps appeared even if each lasted
 * only one frame. Several tests call Host.Start again partway through, either to try another
 * character or to use Host.Down on a named resource and expect the Error popup.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    static bool Active(string path) { return Host.Find(path) != null; }

    // Runs frames until done, noting each count the loading bar showed.
    static HashSet<string> LoadingCounts(Func<bool> done)
    {
        // A set keeps each count once however many frames showed it, and callers only test
        // membership.
        var counts = new HashSet<string>();
        // The test fails if RunUntil stops before done returns true.
        Assert.True(Host.RunUntil(() =>
        {
            var value = Host.Find("LoadingBar/LoadingValue");
            // On some frames the bar is not there yet or is already gone. UnityEngine.Object's
            // bool conversion is false for a null or destroyed object, so those frames are
            // skipped.
            if (value) counts.Add(value.GetComponent<Text>().text);
            return done();
        }));
        return counts;
    }

    [Fact]
    public void AreaSelectDownloadsEachButtonWithTheBarThenOpensTheStoryOrTheShop()
    {
        // With story_3 set to 1, area 3 is on next to area 1, while areas 2 and 4 stay off.
        Host.Start("AreaSelect", ("SELECT_CHARA", 1), ("story_3", 1));
        var counts = LoadingCounts(() => Active("Grid/area_4_off(Clone)"));
        // Four area buttons give four steps, and at least the first and the last must have been
        // seen.
        Assert.Contains("(1/4)", counts);
        Assert.Contains("(4/4)", counts);
        Assert.False(Active("loading1(Clone)"));
        foreach (var button in new[] { "area_1_on", "area_2_off", "area_3_on" }) Assert.True(Active("Grid/" + button + "(Clone)"), button);
        Assert.Equal(-180f, Host.Find("Grid/area_2_off(Clone)").transform.localPosition.y);

        // An area that is on opens the prologue and stores its number as a string under
        // selectedProductId1.
        Host.Click("Grid/area_3_on(Clone)");
        Assert.True(Host.Loaded("PrologueScene"));
        Assert.Equal("3", PlayerPrefs.GetString("selectedProductId1"));

        Application.LoadLevel("AreaSelect");
        Assert.True(Host.Loaded("AreaSelect"));
        Assert.True(Host.RunUntil(() => Active("Grid/area_4_off(Clone)")));
        // An area that is off leads to the shop instead.
        Host.Click("Grid/area_4_off(Clone)");
        Assert.True(Host.Loaded("ShopScene"));

        Host.Start("AreaSelect", ("SELECT_CHARA", 3));
        Engine.Run(1);
        Assert.False(Active("loading2(Clone)"));
    }

    [Fact]
    public void ThePrologueTypesEachLineATapCompletesItAndTheNextTapGoesOn()
    {
        // GameSelectScene is loaded first so that TOPBGM is playing, and the check after
        // PrologueScene loads shows the prologue removes it.
        Host.Start("GameSelectScene", ("SELECT_CHARA", 1), ("userId", Host.NewUser()), ("NowWordsId1", 2));
        Application.LoadLevel("PrologueScene");
        Assert.True(Host.Loaded("PrologueScene"));
        Engine.Run(0.1f);
        Assert.False(Active("TOPBGM(Clone)"));
        Assert.True(Host.RunUntil(() => Host.Text("PrologueScrollView/Story") != null));
        Assert.Equal("voice_1_bg", Host.Find("voice_1_bg").GetComponent<SpriteRenderer>().sprite.name);
        // Just after it appears, the text is still being typed out, so it cannot yet equal the
        // full first line.
        Assert.NotEqual("待ってたよ。今日は一緒に帰ろう。", Host.Text("PrologueScrollView/Story"));

        // One tap completes the current line in place, and the next tap moves on to the following
        // line.
        Host.Tap();
        Assert.Equal("待ってたよ。今日は一緒に帰ろう。", Host.Text("PrologueScrollView/Story"));
        Host.Tap();
        Assert.True(Host.RunUntil(() => Host.Text("PrologueScrollView/Story") == "夕焼けが校舎を赤く染めていた。"));
        // The narration line has no name plate, while the later spoken line shows one with the
        // speaker's name.
        Assert.False(Active("CharaNamePlate"));
        Host.Tap();
        Host.Tap();
        Assert.True(Host.RunUntil(() => Host.Text("PrologueScrollView/Story") == "……逃がさないから。"));
        Assert.Equal("湊", Host.Text("CharaNamePlate/CharaName"));

        // Tapping past the last line loads KabedonScene and resets NowWordsId1 to 0.
        Host.Tap();
        Host.Tap();
        Assert.True(Host.Loaded("KabedonScene"));
        Assert.Equal(0, PlayerPrefs.GetInt("NowWordsId1"));

        // If either the product 2 background or the story request is taken down, the prologue must
        // show the Error popup.
        Host.Start("PrologueScene", ("SELECT_CHARA", 1), ("selectedProductId1", "2"));
        Host.Down("voice_2_bg");
        Assert.True(Host.RunUntil(() => Active("Error(Clone)")));

        Host.Start("PrologueScene", ("SELECT_CHARA", 1));
        Host.Down("t_story.php");
        Assert.True(Host.RunUntil(() => Active("Error(Clone)")));
    }

    [Fact]
    public void EachTapPlaysTheNextVoiceNeverOverOneStillPlayingAndWrapsAfterTheLast()
    {
        // NowWordsId1 holds the zero-based index of the next voice. A value of 2 plays v1_3 and
        // wraps the value to 0, a value of 0 plays v1_1 and stores 1, and 5, which is out of
        // range, falls back to v1_1.
        Host.Start("KabedonScene", ("SELECT_CHARA", 1), ("selectedProductId1", "1"), ("NowWordsId1", 2));
        var charactor = Host.Find("Kabedon/Charactor").GetComponent<SpriteRenderer>();
        // Tapping waits until the character sprite has loaded and the loading1 overlay is gone.
        Assert.True(Host.RunUntil(() => charactor.sprite != null && !Active("loading1(Clone)")));
        Assert.Equal("kabedon_1", Host.Find("Kabedon/Charactor2").GetComponent<SpriteRenderer>().sprite.name);

        Host.Tap();
        var kabedon = Host.Find("Kabedon").GetComponent<Animator>();
        Assert.Contains("sound v1_3", Host.Screen);
        Assert.Contains("vibrate(10)", Host.Screen);
        Assert.True(kabedon.GetBool("isKabedon"));
        Assert.True(Host.Find("TapButton").GetComponent<Animator>().GetBool("isTapButton"));
        // Playing a voice marks it as heard under its own key, which is the same key the memories
        // test seeds.
        Assert.Equal(1, PlayerPrefs.GetInt("v1_3"));
        Assert.Equal(0, PlayerPrefs.GetInt("NowWordsId1"));

        Host.Tap();
        // A tap while the voice is still playing must not start another one.
        Assert.Single(Regex.Matches(Host.Screen, "sound v1_"));
        Assert.True(Host.RunUntil(() => !kabedon.GetBool("isKabedon"), 1));
        // The next voice can play only once the kabedon flag has cleared and the scene's
        // AudioSource has stopped.
        Assert.True(Host.RunUntil(() => !Host.Find("KabedonScene").GetComponent<AudioSource>().isPlaying, 3));
        Host.Tap();
        Assert.Contains("sound v1_1", Host.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("NowWordsId1"));

        Host.Start("KabedonScene", ("SELECT_CHARA", 1), ("selectedProductId1", "1"), ("NowWordsId1", 5));
        Assert.True(Host.RunUntil(() => Host.Find("Kabedon/Charactor").GetComponent<SpriteRenderer>().sprite != null));
        Host.Tap();
        Assert.Contains("sound v1_1", Host.Screen);

        Host.Start("KabedonScene", ("SELECT_CHARA", 1));
        Host.Down("t_product_voice.php");
        Assert.True(Host.RunUntil(() => Active("Error(Clone)")));
    }

    [Fact]
    public void MemoriesShowEachProductsBlockWithItsHeardVoices()
    {
        // v1_1 and v1_2 are heard and v1_3 is not, so v1_3's title is masked.
        Host.Start("MemorialScene", ("SELECT_CHARA", 1), ("v1_1", 1), ("v1_2", 1));
        Assert.True(Host.RunUntil(() => Active("story_4/ItemTitle")));
        Assert.Equal("はじまりの放課後", Host.Text("story_1/ItemTitle"));
        Assert.Equal("雨の日の帰り道", Host.Text("story_2/ItemTitle"));
        Assert.Equal("文化祭の夜", Host.Text("story_4/ItemTitle"));
        Assert.Equal("thum_3", Host.Sprite("story_3/Icon").name);
        // The height is 160 per story block plus 90 per voice row, so four stories and nine voices
        // give 640 + 810 = 1450.
        Assert.Equal(4 * 160 + 9 * 90f, Host.Find("MemorialScrollView/ScrollContents").GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal("ボイス1-1", Host.Text("v1_1/VoicePlay/VoiceTitle"));
        Assert.Equal("？？？？？？", Host.Text("v1_3/VoicePlay/VoiceTitle"));
        Assert.Equal(("purchased", "tweet"), (Host.Sprite("story_1/BuyButton").name, Host.Sprite("story_2/BuyButton").name));

        Host.Click("v1_1/VoicePlay");
        Assert.Contains("sound v1_1", Host.Screen);
        // While the voice plays the button shows stop, and it returns to play within the limit of
        // 3 with the title unchanged.
        Assert.Equal("stop", Host.Sprite("v1_1/VoicePlay/PlayButton").name);
        Assert.True(Host.RunUntil(() => Host.Sprite("v1_1/VoicePlay/PlayButton").name == "play", 3));
        Assert.Equal("ボイス1-1", Host.Text("v1_1/VoicePlay/VoiceTitle"));

        // The story's play button plays its voices in turn but must skip v1_3, which has not been
        // heard, even 2.5 seconds later.
        Host.Click("story_1/PlayButton");
        Assert.True(Host.RunUntil(() => Host.Screen.Contains("sound v1_2"), 5));
        Engine.Run(2.5f);
        Assert.DoesNotContain("sound v1_3", Host.Screen);

        // Tweeting unlocks story 2, which sets story_2 to 1 and turns its button to purchased.
        Host.Click("story_2/BuyButton");
        Assert.Contains("open URL http://twitter.com/intent/tweet?text=", Host.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("story_2"));
        Assert.Equal("purchased", Host.Sprite("story_2/BuyButton").name);

        Host.Click("story_3/BuyButton");
        Assert.True(Host.Loaded("ShopScene"));

        Host.Start("MemorialScene", ("SELECT_CHARA", 3));
        Engine.Run(1);
        Assert.False(Active("loading2(Clone)"));
    }

    [Fact]
    public void TheProfileShowsTheCharactersPictureAndMenu()
    {
        Host.Start("ProfileScene", ("SELECT_CHARA", 2));
        // For character 2 the bar counts two steps, the picture and the menu.
        Assert.Contains("(1/2)", LoadingCounts(() => Active("GrobalMenu(Clone)")));
        Assert.Equal("2_profile", Host.Find("ToSceneImage").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("menu_2", Host.Sprite("GrobalMenu(Clone)").name);
        Engine.Run(0.1f);
        Assert.False(Active("loading2(Clone)"));

        Host.Start("ProfileScene", ("SELECT_CHARA", 1));
        // If the profile picture is taken down, the Error popup must appear.
        Host.Down("1_profile");
        Assert.True(Host.RunUntil(() => Active("Error(Clone)")));
    }
}
