using UnityEngine;

// The game as a test runs it: the server stand-in in-process on a loopback port, the game's
// requests pointed at it through http_proxy, and the engine's frames.
public static class Host
{
    static readonly string proxy = StartServer();

    static string StartServer()
    {
        var app = GameServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        app.StartAsync().Wait();
        var url = app.Urls.First();
        Environment.SetEnvironmentVariable("http_proxy", url);
        return url;
    }

    public static void Start(string scene)
    {
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        Engine.Start(scene, null);
    }

    // Runs frames until the condition holds, for at most the given seconds.
    public static bool RunUntil(Func<bool> condition, float seconds = 10)
    {
        for (float t = 0; t < seconds; t += Engine.FrameSeconds)
        {
            if (condition()) return true;
            Engine.Run(Engine.FrameSeconds);
        }
        return condition();
    }
}
