// Stand-in for the game's server (not available here): `dotnet run --project stubs/server [PORT] [SECONDS_PER_LIFE]`.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
if (args.Length > 1)
{
    Store.secsPerLife = double.Parse(args[1], CultureInfo.InvariantCulture);
}
Store.Load(Path.Combine(AppContext.BaseDirectory, "data"));

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
var app = builder.Build();
app.Use(async (ctx, next) =>
{
    Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path);
    await next();
});

const string G = "/game/{game}/{team}";
const string U = G + "/{uid}";

app.MapPost(G + "/login", async (HttpRequest req) =>
{
    var body = await Body(req) as JObject;
    return Call(null, u => Store.Login(body));
});
app.MapGet(U, (string uid) => Call(uid, u => Store.UserJson(u)));
app.MapPost(U, async (string uid, HttpRequest req) =>
{
    var body = await Body(req) as JObject;
    return Call(uid, u => Store.UpdateUser(u, body));
});
app.MapPost(U + "/start", (string uid) => Call(uid, u => Store.UserJson(u)));
app.MapPost(U + "/end", (string uid) => Call(uid, u => Store.UserJson(u)));
app.MapGet(U + "/seasons/{from:int}/{to:int}", (string uid, int from, int to) => Call(uid, u => Store.Seasons(u, from, to)));
app.MapGet(U + "/levels/{from:int}/{to:int}", (string uid, int from, int to) => Call(uid, u => Store.Levels(u, from, to)));
app.MapGet(U + "/level/{n:int}", (string uid, int n) => Call(uid, u => Store.Level(u, n)));
app.MapGet(U + "/level/{map}/{n:int}", (string uid, int n) => Call(uid, u => Store.Level(u, n)));
app.MapPost(U + "/level/{n:int}/start", (string uid, int n) => Call(uid, u => Store.StartLevel(u, n)));
app.MapPost(U + "/level/{n:int}/end", async (string uid, int n, HttpRequest req) =>
{
    var body = await Body(req) as JObject;
    return Call(uid, u => Store.EndLevel(u, n, body));
});
app.MapPost(U + "/level/{n:int}/extenders/{type}/{idx:int}/buy", (string uid, int n, string type, int idx) => Call(uid, u => Store.BuyExtender(u, n, type, idx)));
app.MapPost(U + "/level/{n:int}/collectibles/collect", async (string uid, int n, HttpRequest req) =>
{
    var body = await Body(req) as JArray;
    return Call(uid, u => Store.Collect(u, n, body));
});
app.MapGet(U + "/level/{n:int}/leaderboard", (string uid, int n) => Call(uid, u => Store.Leaderboard(u, n)));
app.MapGet(U + "/shop/items", (string uid) => Call(uid, u => Store.ShopItems()));
app.MapPost(U + "/shop/item/{productId}/buy", async (string uid, string productId, HttpRequest req) =>
{
    var body = await Body(req) as JObject;
    return Call(uid, u => Store.BuyItem(u, productId, body));
});
app.MapGet(U + "/tutorial/{tutorialId}", (string uid, string tutorialId) => Call(uid, u => Store.Tutorial(u, tutorialId, false)));
app.MapPost(U + "/tutorial/{tutorialId}", (string uid, string tutorialId) => Call(uid, u => Store.Tutorial(u, tutorialId, true)));
app.MapGet(U + "/players", (string uid) => Call(uid, u => Store.Players(u)));
app.MapGet(U + "/players/cache", (string uid) => Call(uid, u => Store.Players(u)));
app.MapPost(U + "/player/{playerId:int}/training/{action}", (string uid, int playerId, string action) => Call(uid, u => Store.Training(u, playerId, action)));
app.MapPost(U + "/lives/refill", (string uid) => Call(uid, u => Store.RefillLives(u, 0)));
app.MapPost(U + "/lives/refill/{count:int}", (string uid, int count) => Call(uid, u => Store.RefillLives(u, count)));
app.MapFallback((HttpRequest req) => Send(new { error = "no such call: " + req.Method + " " + req.Path }, 404));

Console.WriteLine("Stand-in game server listening on http://127.0.0.1:" + port);
app.Run("http://127.0.0.1:" + port);

static async Task<JToken> Body(HttpRequest req)
{
    string text = await new StreamReader(req.Body).ReadToEndAsync();
    try
    {
        return JToken.Parse(text);
    }
    catch (JsonException)
    {
        return null;
    }
}

// Runs one call on the user named by the path (if any), one call at a time; errors answer {"error": ...}.
static IResult Call(string uid, Func<User, object> handler)
{
    lock (Store.Lock)
    {
        try
        {
            return Send(handler(uid == null ? null : Store.Find(uid)), 200);
        }
        catch (Exception e)
        {
            return Send(new { error = e.Message }, e is ApiError a ? a.status : 500);
        }
    }
}

static IResult Send(object body, int status)
{
    var json = JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
    return Results.Text(json, "application/json", null, status);
}
