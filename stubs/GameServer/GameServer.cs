// Stand-in for the game's server (it cannot be had): the API the scripts call, with its logic over
// data.json, and the bundle files under res/. Users and points live in memory while it runs.
// Requests reach it through the http_proxy setting, in the absolute form a proxy receives.
using System.Text.Json;
using System.Text.Json.Nodes;

public static class GameServer
{
    const string Api = "/api";

    public static void Main(string[] args) { Create(args).Run(); }

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        var users = new JsonArray();
        var points = new Dictionary<string, int>();
        int startPoints = (int)data["start_points"];

        JsonArray Where(string table, Func<JsonNode, bool> keep) =>
            new JsonArray(data[table].AsArray().Where(keep).Select(n => n.DeepClone()).ToArray());
        JsonNode User(string id) => users.FirstOrDefault(u => (string)u["user_id"] == id);

        app.MapPost(Api + "/t_user.php", (HttpRequest request) =>
        {
            var form = request.Form;
            lock (users)
            {
                var user = users.FirstOrDefault(u => (string)u["uuid"] == form["uuid"]);
                if (user == null)
                {
                    var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    user = new JsonObject
                    {
                        ["user_id"] = (users.Count + 1).ToString(), ["uuid"] = form["uuid"].ToString(),
                        ["device_token"] = form["device_token"].ToString(), ["entry_date"] = now,
                        ["last_access"] = now, ["is_push"] = "1",
                    };
                    users.Add(user);
                    points[(string)user["user_id"]] = startPoints;
                }
                return Results.Text(new JsonArray(user.DeepClone()).ToJsonString(), "application/json");
            }
        });
        app.MapGet(Api + "/t_product.php", (string chara) =>
            Results.Text(Where("products", p => (string)p["chara"] == chara).ToJsonString(), "application/json"));
        app.MapGet(Api + "/t_product_voice.php", (string chara, string product_id) =>
        {
            var ids = Where("products", p => (string)p["chara"] == chara).Select(p => (string)p["product_id"]).ToList();
            return Results.Text(Where("voices", v => product_id != null ? (string)v["product_id"] == product_id
                : ids.Contains((string)v["product_id"])).ToJsonString(), "application/json");
        });
        app.MapGet(Api + "/t_story.php", (string product_id) =>
            Results.Text(new JsonArray(Where("stories", s => (string)s["product_id"] == product_id)
                .OrderBy(s => int.Parse((string)s["priority"])).Select(s => s.DeepClone()).ToArray()).ToJsonString(), "application/json"));

        app.MapGet("/index.php/userPoint/point", (string user_id) =>
        {
            lock (users)
            {
                if (User(user_id) == null) return Results.NotFound();
                return Results.Json(new { id = int.Parse(user_id), user_id, user_point = points[user_id], user_game_point = points[user_id] });
            }
        });
        app.MapGet("/index.php/userPoint/reducepoint", (string user_id, int reduce_point, string pid) =>
        {
            lock (users)
            {
                if (User(user_id) == null) return Results.NotFound();
                bool enough = points[user_id] >= reduce_point;
                if (enough) points[user_id] -= reduce_point;
                return Results.Json(new { status = enough ? 1 : 0, point = points[user_id] });
            }
        });
        app.MapGet("/index.php/userPoint/chkPointEvent", (string user_id) => Results.Text((bool)data["point_event"] ? "1" : "0"));
        app.MapGet("/index.php/campaign/getCampaignByPlatform", (string user_id, int platform_id, int limit, int page) =>
        {
            var all = data["campaigns"].AsArray();
            var shown = all.Skip((page - 1) * limit).Take(limit).Select(c => c.DeepClone()).ToArray();
            return Results.Json(new { next_page = page * limit < all.Count ? 1 : 0, data = new JsonArray(shown) });
        });
        app.MapGet("/res/{**path}", (string path) =>
        {
            var file = Path.Combine(AppContext.BaseDirectory, "res", path);
            return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
        });
        return app;
    }
}
