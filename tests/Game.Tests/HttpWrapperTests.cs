/*
 * Checks that HttpWrapper answers each POST, GET and JSON post exactly once, passing true only
 * when the request ends without an error, and that AssetBundleDownload returns a bundle at once
 * when it was already downloaded in this run while a failed download is tried again on the next
 * request.
 */
using UnityEngine;
using Xunit;

public class HttpWrapperTests
{
    [Fact]
    public void EachCallCallsBackOnceTrueOnlyWithoutAnError()
    {
        Host.Start("Empty");
        var http = new GameObject("GameCtl").AddComponent<HttpWrapper>();
        var answers = new List<string>();
        var form = new WWWForm();
        form.AddField("uuid", "device-1");
        http.POST("http://service.example/api/t_user.php", form, (ok, www) => answers.Add("POST " + ok + " " + www.text));
        http.GET("http://service.example/index.php/userPoint/point?user_id=404", (ok, www) => answers.Add("GET " + ok));
        http.PostJson("http://service.example/api/t_product.php", "{}", (ok, www) => answers.Add("JSON " + ok));
        Assert.True(Host.RunUntil(() => answers.Count == 3));
        // Running on after all three answers have arrived lets any second callback show up in the
        // count checked below.
        Engine.Run(0.2f);

        Assert.Equal(3, answers.Count);
        Assert.Contains(answers, a => a.StartsWith("POST True [{\"user_id\":") && a.Contains("device-1"));
        Assert.Contains("GET False", answers);
        Assert.Contains("JSON False", answers);
    }

    [Fact]
    public void ABundleLoadedInThisRunComesBackAtOnceWithoutACallbackAndAFailedOneIsNotKept()
    {
        Host.Start("Empty");
        var download = new GameObject("Download").AddComponent<AssetBundleDownload>();
        var calls = new List<bool>();
        // The first request returns null and answers through the callback; the repeat with another
        // version returns the kept bundle and adds no call, so calls holds one item until the
        // missing bundle is asked for twice and fails both times.
        Assert.Null(download.getAssetBundle("/res/assets_v1/thum_8", 1, (ok, www) => calls.Add(ok)));
        Assert.True(Host.RunUntil(() => calls.Count == 1));

        var bundle = download.getAssetBundle("/res/assets_v1/thum_8", 2, (ok, www) => calls.Add(ok));
        Assert.Equal("thum_8", bundle.Load("thum_8", typeof(Sprite)).name);
        Assert.Equal(1f, download.getProgress());

        Assert.Null(download.getAssetBundle("/res/assets_v1/missing", 1, (ok, www) => calls.Add(ok)));
        Assert.True(Host.RunUntil(() => calls.Count == 2));
        Assert.Null(download.getAssetBundle("/res/assets_v1/missing", 1, (ok, www) => calls.Add(ok)));
        Assert.True(Host.RunUntil(() => calls.Count == 3));
        Assert.Equal(new[] { true, false, false }, calls);
    }
}
