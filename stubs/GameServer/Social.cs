namespace GameServer;

/// <summary>
/// The social module's services the client calls itself, at the addresses PlayerPrefs
/// item_request_environment and social_teams_environment give: teammates' contributions to an item
/// request claimed as lives (ItemRequestConfirmationRestService), and the player's level sent as the
/// teams ranking score (HttpSocialTeamsGateway).
/// </summary>
public static class Social
{
    /// <summary>Contributions already claimed, by user: each one gives its life once.</summary>
    public static readonly Dictionary<long, HashSet<string>> Claimed = new();
    /// <summary>Teams ranking scores, by user.</summary>
    public static readonly Dictionary<long, int> Scores = new();

    public static void Map(WebApplication app)
    {
        Http.Open(app, "POST", "/api/item-request/contribution/claim", Claim);
        Http.Open(app, "POST", "/api/user/score", c =>
        {
            if (!Store.Users.ContainsKey(c.Body.Long("userId")))
                return Http.Error(404, "USER_NOT_FOUND");
            Scores[c.Body.Long("userId")] = (int) c.Body.Long("score");
            return Results.Ok();
        });
    }

    private static IResult Claim(Call c)
    {
        if (!Store.Users.TryGetValue(c.Body.Long("userId"), out var user))
            return Http.Json(new { success = false });
        if (!Claimed.TryGetValue(user.Id, out var claimed))
            Claimed[user.Id] = claimed = new HashSet<string>();
        var lives = c.Body.List("contributionIds").Count(id => claimed.Add(id.GetValue<string>()));
        Economy.SyncLives(user);
        user.Lives += lives;
        return Http.Json(new { success = true, content = new { userId = c.Body.Str("userId"), itemId = c.Body.Str("itemId"), claimed = lives } });
    }
}
