/*
 * Holds the in-memory tables shared by the routes and the helpers their handlers use. Http.Map
 * reads the whole request body into a Call, with an empty body becoming an empty JSON object. It
 * then runs the handler inside a lock on Store.Gate, so handlers work on Users, Sessions and the
 * other tables one request at a time. Routes mapped through Http.User first look up the session
 * cookie and answer 403 unless it names the user in the path's uid. The JsonNode extensions give
 * null, the given default, false or an empty list when a field is missing or has another shape.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>One request: its user (for user endpoints), its JSON body, route values and query.</summary>
public class Call
{
    public HttpContext Context;
    public User User;
    public JsonNode Body;

    public long Id(string name) => long.Parse((string) Context.Request.RouteValues[name]);
    public string Query(string name) => Context.Request.Query[name];
}

public static class Http
{
    public const string Fenix = "/api/fenix";
    public const string UserBase = "/api/fenix/users/{uid:long}";
    public const string FriendsBase = "/api/users/{uid:long}";

    private static readonly JsonSerializerOptions Options = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    public static IResult Json(object value, int status = 200) => Results.Json(value, Options, statusCode: status);

    public static IResult Error(int status, object code) => Json(new { code }, status);

    public static void Open(WebApplication app, string verb, string path, Func<Call, IResult> handler) =>
        Map(app, verb, path, false, handler);

    /// <summary>
    /// Needs the session cookie of the user named in the path; anything else is answered 403,
    /// which makes the client log in again and retry.
    /// </summary>
    public static void User(WebApplication app, string verb, string path, Func<Call, IResult> handler, string prefix = UserBase) =>
        Map(app, verb, prefix + path, true, handler);

    private static void Map(WebApplication app, string verb, string path, bool needsUser, Func<Call, IResult> handler)
    {
        app.MapMethods(path, new[] { verb }, async (HttpContext context) =>
        {
            var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
            var call = new Call { Context = context, Body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) };
            lock (Store.Gate)
            {
                if (needsUser)
                {
                    var token = context.Request.Cookies["session"];
                    call.User = token != null && Store.Sessions.TryGetValue(token, out var id) ? Store.Users[id] : null;
                    if (call.User == null || call.User.Id != call.Id("uid"))
                        return Error(403, "INVALID_SESSION");
                    call.User.LastActivity = Store.Now;
                }
                return handler(call);
            }
        });
    }

    public static string Str(this JsonNode node, string key) =>
        node?[key] is JsonValue value ? (value.TryGetValue(out string s) ? s : value.ToJsonString()) : null;

    public static long Long(this JsonNode node, string key, long otherwise = 0) =>
        node?[key] is JsonValue value && (value.TryGetValue(out long l) || long.TryParse(node.Str(key), out l)) ? l : otherwise;

    public static bool Bool(this JsonNode node, string key) =>
        node?[key] is JsonValue value && value.TryGetValue(out bool b) && b;

    public static IEnumerable<JsonNode> List(this JsonNode node, string key) =>
        node?[key] is JsonArray array ? array : Enumerable.Empty<JsonNode>();
}

public class Question
{
    public long Id { get; set; }
    public string Category { get; set; }
    public string Language { get; set; }
    public string Text { get; set; }
    public List<string> Answers { get; set; }
    public int Correct { get; set; }
}

public class User
{
    public long Id;
    public string Email, Username, Password, FacebookId, Country, AbTag;
    public DateTime Created = Store.Now, LastActivity = Store.Now;
    public DateTime? PasswordReset;
    public bool MailNews = true, ShowFacebookName = true, ShowFacebookPicture = true;
    public Dictionary<string, string> Devices = new();   // installation id -> push notification id
    public HashSet<long> Favorites = new();
    public Dictionary<string, int> Items = new() { ["gold"] = Economy.InitialGold, ["bomb"] = 0, ["skip"] = 0, ["double_guess"] = 0, ["extra_time"] = 0 };
    public int Lives = Economy.LivesLimit;
    public DateTime LivesAt = Store.Now;
    public int Stage = 1, Points;
    public Mission Mission;
    public int MissionsStarted;
    public Challenge Challenge;
    public StreakGame StreakGame;
    public Battle Battle;

    /// <summary>The shape of the client's OpponentResponse.</summary>
    public object Profile() => new { id = Id, username = Username, facebook_id = FacebookId, fb_show_picture = ShowFacebookPicture, fb_show_name = ShowFacebookName };
}

public static class Store
{
    public static readonly object Gate = new();
    public static readonly string[] Categories = { "HISTORY", "GEOGRAPHY", "ARTS", "SPORTS", "ENTERTAINMENT", "SCIENCE" };
    public static readonly Dictionary<long, User> Users = new();
    public static readonly Dictionary<string, long> Sessions = new();
    public static readonly Dictionary<long, Game> Games = new();
    public static readonly List<Battle> Battles = new();
    public static Dictionary<long, Question> Questions;
    private static long nextId = 1;

    public static DateTime Now => DateTime.UtcNow;

    public static long NextId() => nextId++;

    public static void LoadQuestions(string path)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        Questions = JsonSerializer.Deserialize<List<Question>>(File.ReadAllText(path), options).ToDictionary(q => q.Id);
    }

    /// <summary>The date form the client parses: "MM/dd/yyyy HH:mm:ss z".</summary>
    public static string Date(DateTime date) => date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " +0";

    public static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    public static bool IsRight(long questionId, long answerIndex) => Questions.TryGetValue(questionId, out var q) && q.Correct == answerIndex;

    /// <summary>
    /// Questions of a category (any category when null) in the language, or in any language when
    /// the file has none in it; questions not in avoid come first.
    /// </summary>
    public static List<Question> Pick(string language, string category, int count, ICollection<long> avoid = null)
    {
        var ofCategory = Questions.Values.Where(q => category == null || Same(q.Category, category)).ToList();
        var inLanguage = ofCategory.Where(q => Same(q.Language, language)).ToList();
        return (inLanguage.Count > 0 ? inLanguage : ofCategory)
            .OrderBy(q => avoid != null && avoid.Contains(q.Id)).ThenBy(_ => Random.Shared.Next())
            .Take(count).ToList();
    }

    /// <summary>Takes the consumables a request reports as used (items: [{item, amount}]) from the inventory.</summary>
    public static void Spend(User user, JsonNode consumables)
    {
        foreach (var item in consumables.List("items"))
        {
            var key = item.Str("item");
            var amount = (int) item.Long("amount", 1);
            if (key == "live")
                Economy.SpendLife(user, amount);
            else if (key != null && user.Items.ContainsKey(key))
                user.Items[key] = Math.Max(0, user.Items[key] - amount);
        }
    }
}
