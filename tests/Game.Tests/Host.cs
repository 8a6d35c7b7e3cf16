using Microsoft.AspNetCore.Builder;
using System.Net.Http.Json;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

// The game as a test runs it: the scenes built by examples/Player, the server stand-in in-process
// on a loopback port with the game's requests pointed at it through http_proxy, the engine's frames,
// and what the screen showed.
public static class Host
{
    static readonly string server = StartServer();
    static readonly HttpClient client = new HttpClient();
    static StringWriter screen = new StringWriter();
    static readonly List<string> requests = new List<string>();
    static string[] down = new string[0];

    // The server stand-in, with each request's path noted, and those that name a path set down by
    // Down answered 503 as a failing server would.
    static string StartServer()
    {
        var app = GameServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        app.Use((context, next) =>
        {
            var path = context.Request.Path.Value;
            lock (requests) requests.Add(path);
            if (!down.Any(path.Contains)) return next();
            context.Response.StatusCode = 503;
            return Task.CompletedTask;
        });
        app.StartAsync().Wait();
        var url = app.Urls.First();
        Environment.SetEnvironmentVariable("http_proxy", url);
        return url;
    }

    public static string Screen { get { return screen.ToString(); } }

    // Until the next Start, the server fails each request whose path contains one of these.
    public static void Down(params string[] paths) { down = paths; }

    public static int Requests(string path) { lock (requests) return requests.Count(p => p.Contains(path)); }

    // Starts the game at a scene, on a device whose PlayerPrefs hold the given values.
    public static void Start(string scene, params (string key, object value)[] prefs)
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, JsonSerializer.Serialize(prefs.ToDictionary(p => p.key, p => p.value)));
        screen = new StringWriter();
        down = new string[0];
        Console.SetOut(screen);
        Engine.SceneBuilder = Scenes.Build;
        Engine.Start(scene, file);
    }

    // A user the server has signed in, as SplashScene would have it.
    public static string NewUser()
    {
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["uuid"] = Guid.NewGuid().ToString() });
        var users = client.PostAsync(server + "/api/t_user.php", form).Result.Content.ReadFromJsonAsync<JsonElement>().Result;
        return users[0].GetProperty("user_id").GetString();
    }

    public static int Points(string userId)
    {
        var point = client.GetFromJsonAsync<JsonElement>(server + "/index.php/userPoint/point?user_id=" + userId).Result;
        return point.GetProperty("user_game_point").GetInt32();
    }

    // Runs frames until the condition holds, for at most the given seconds.
    public static bool RunUntil(Func<bool> condition, float seconds = 10)
    {
        for (float t = 0; t < seconds && !condition(); t += Engine.FrameSeconds) Engine.Run(Engine.FrameSeconds);
        return condition();
    }

    public static bool Loaded(string scene) { return RunUntil(() => Application.loadedLevelName == scene); }
    public static GameObject Find(string path) { return GameObject.Find(path); }
    public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    public static Sprite Sprite(string path) { return Find(path).GetComponent<Image>().sprite; }

    public static void Click(string path)
    {
        Find(path).GetComponent<Button>().onClick.Invoke();
        Engine.Run(Engine.FrameSeconds);
    }

    public static void Press(string path)
    {
        Engine.Touch(Find(path));
        Engine.Run(Engine.FrameSeconds);
    }

    public static void Tap()
    {
        Engine.Tap();
        Engine.Run(Engine.FrameSeconds);
    }
}
