/*
 * Registers the HTTP endpoints for sign-up, log-in by e-mail or Facebook id, password reset,
 * devices, sessions, favorites, search, settings and an A/B tag. Register, LogIn and SocialLogIn
 * each end in SignedIn, which stores a random token against the user's id in Store.Sessions and
 * returns it as the session cookie; LogOut removes that token. Devices are kept per user, keyed by
 * installation id, and a device already on the account lets LogIn skip the password or sign in
 * again by user name alone. A new account's user name is the part of the e-mail before '@',
 * stripped to letters, digits, '_' and '.', with 2, 3 and so on appended while the name is taken.
 * The A/B tag is fixed on first request: "A" for an even user id, "B" for an odd one.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer;

/// <summary>
/// Accounts and sessions (HttpAuthenticationApiGateway), friends (HttpFriendsGateway), settings
/// (HttpSettingsApiGateway) and the A/B postulate (HttpABTestingGateway).
/// </summary>
public static class Accounts
{
    public static void Map(WebApplication app)
    {
        Http.Open(app, "POST", Http.Fenix + "/v4/users", Register);
        Http.Open(app, "POST", Http.Fenix + "/v4/login", LogIn);
        Http.Open(app, "POST", Http.Fenix + "/v4/social-login", SocialLogIn);
        Http.Open(app, "POST", Http.Fenix + "/reset-password", ResetPassword);
        Http.User(app, "POST", "/devices", c => { AddDevice(c.User, c.Body); return Results.Ok(); });
        Http.User(app, "POST", "/logout", LogOut);
        Http.User(app, "POST", "/check-social-account", c =>
            Http.Json(new { email = Store.Users.Values.FirstOrDefault(u => u.FacebookId != null && u.FacebookId == c.Body.Str("id"))?.Email }));
        Http.User(app, "POST", "/link", Link);
        Http.User(app, "DELETE", "/link", c =>
        {
            if (c.Query("network") == "facebook")
                c.User.FacebookId = null;
            return Results.Ok();
        });

        Http.User(app, "GET", "/fenix/favorites", c => Friends(c.User.Favorites.Select(id => Store.Users[id])), Http.FriendsBase);
        Http.User(app, "POST", "/fenix/favorites", AddFavorite, Http.FriendsBase);
        Http.User(app, "GET", "/search", Search, Http.FriendsBase);

        Http.User(app, "GET", "/settings", c => Http.Json(new
        {
            mail_news = c.User.MailNews, show_facebook_name = c.User.ShowFacebookName, show_facebook_picture = c.User.ShowFacebookPicture
        }));
        Http.User(app, "PUT", "/settings", c =>
        {
            c.User.MailNews = c.Body.Bool("mail_news");
            c.User.ShowFacebookName = c.Body.Bool("show_facebook_name");
            c.User.ShowFacebookPicture = c.Body.Bool("show_facebook_picture");
            return Results.Ok();
        });
        Http.User(app, "GET", "/country", c => Http.Json(new { country = c.User.Country ?? AgentCountry(c) }));
        Http.User(app, "PUT", "/account", SaveAccount);

        Http.User(app, "POST", "/abtester/postulate", c =>
        {
            c.User.AbTag ??= c.User.Id % 2 == 0 ? "A" : "B";
            return Http.Json(new { tag = c.User.AbTag, success = true });
        });
    }

    private static IResult Register(Call c)
    {
        var email = c.Body.Str("email")?.Trim();
        if (string.IsNullOrEmpty(email) || !email.Contains('@'))
            return Http.Error(400, "INVALID_EMAIL");
        if (ByEmail(email) != null)
            return Http.Error(409, "EXISTING_EMAIL");
        var user = NewUser(email);
        AddDevice(user, c.Body["user_device"]);
        return SignedIn(c, user, true);
    }

    /// <summary>
    /// By e-mail, with or without password (LoginErrorResponse codes: 301 no such user, 602 a
    /// password is needed, 603 the account has none, 604 wrong password; none is needed from a
    /// device the account is signed in on); or, when the client refreshes its session, by user name
    /// from such a device.
    /// </summary>
    private static IResult LogIn(Call c)
    {
        var email = c.Body.Str("email");
        var password = c.Body.Str("password");
        bool SignedInDevice(User u) => u.Devices.ContainsKey(c.Body["user_device"].Str("installation_id") ?? "");
        User user;
        if (email != null)
        {
            user = ByEmail(email);
            if (user == null)
                return Http.Error(400, 301);
            if (password == null && user.Password != null && !SignedInDevice(user))
                return Http.Error(400, 602);
            if (password != null && user.Password == null)
                return Http.Error(400, 603);
            if (password != null && password != user.Password)
                return Http.Error(400, 604);
        }
        else
        {
            user = Store.Users.Values.FirstOrDefault(u => Store.Same(u.Username, c.Body.Str("username")));
            if (user == null)
                return Http.Error(400, 301);
            if (!SignedInDevice(user))
                return Http.Error(400, 604);
        }
        AddDevice(user, c.Body["user_device"]);
        return SignedIn(c, user, false);
    }

    /// <summary>The Facebook id's account, else the e-mail's account (which gets the id), else a new one.</summary>
    private static IResult SocialLogIn(Call c)
    {
        var facebookId = c.Body.Str("id");
        if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(c.Body.Str("access_token")))
            return Http.Error(400, "INVALID_TOKEN");
        var email = c.Body.Str("email");
        var user = Store.Users.Values.FirstOrDefault(u => u.FacebookId == facebookId) ?? (email != null ? ByEmail(email) : null);
        var isNew = user == null;
        user ??= NewUser(email);
        user.FacebookId = facebookId;
        AddDevice(user, c.Body["user"]?["user_device"]);
        return SignedIn(c, user, isNew);
    }

    /// <summary>There is no mail here: the new password is printed on the console.</summary>
    private static IResult ResetPassword(Call c)
    {
        var user = ByEmail(c.Body.Str("email") ?? "");
        if (user == null)
        {
            Console.WriteLine("[mail] no account for " + c.Body.Str("email"));
            return Results.Ok();
        }
        if (user.PasswordReset > Store.Now.AddMinutes(-10))
            return Http.Error(400, "RECENTLY_RESET");
        user.PasswordReset = Store.Now;
        user.Password = Guid.NewGuid().ToString("N").Substring(0, 8);
        Console.WriteLine($"[mail to {user.Email}] your new password is {user.Password}");
        return Results.Ok();
    }

    private static IResult LogOut(Call c)
    {
        Store.Sessions.Remove(c.Context.Request.Cookies["session"]);
        c.User.Devices.Remove(c.Body.Str("installation_id") ?? "");
        return Results.Ok();
    }

    private static IResult Link(Call c)
    {
        var facebookId = c.Body.Str("id");
        if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(c.Body.Str("access_token")))
            return Http.Error(400, "INVALID_TOKEN");
        foreach (var other in Store.Users.Values.Where(u => u.FacebookId == facebookId))
            other.FacebookId = null;
        c.User.FacebookId = facebookId;
        AddDevice(c.User, c.Body["user"]?["user_device"]);
        return Http.Json(new { id = c.User.Id, username = c.User.Username, email = c.User.Email });
    }

    private static IResult AddFavorite(Call c)
    {
        if (!Store.Users.TryGetValue(c.Body.Long("id"), out var friend) || friend == c.User)
            return Http.Error(404, "USER_NOT_FOUND");
        c.User.Favorites.Add(friend.Id);
        if (c.Body.Bool("circular"))
            friend.Favorites.Add(c.User.Id);
        return Results.Ok();
    }

    /// <summary>Users whose e-mail is the text, or whose user name starts with it.</summary>
    private static IResult Search(Call c)
    {
        var text = (c.Query("username") ?? c.Query("email") ?? "").Trim();
        if (text.Length == 0)
            return Friends(Enumerable.Empty<User>());
        return Friends(Store.Users.Values.Where(u => u != c.User &&
            (Store.Same(u.Email, text) || u.Username.StartsWith(text, StringComparison.OrdinalIgnoreCase))).Take(20));
    }

    private static IResult Friends(IEnumerable<User> users) => Http.Json(new
    {
        list = users.Select(u => new
        {
            id = u.Id, username = u.Username, facebook_id = u.FacebookId, fb_show_name = u.ShowFacebookName,
            fb_show_picture = u.ShowFacebookPicture, seconds_since_last_activity = (long) Math.Ceiling((Store.Now - u.LastActivity).TotalSeconds)
        })
    });

    /// <summary>Answers 400 with an Error name of the client (EXISTING_USERNAME) when refused.</summary>
    private static IResult SaveAccount(Call c)
    {
        var username = c.Body.Str("username")?.Trim();
        if (string.IsNullOrEmpty(username))
            return Http.Error(400, "INVALID_USERNAME");
        if (Store.Users.Values.Any(u => u != c.User && Store.Same(u.Username, username)))
            return Http.Error(400, "EXISTING_USERNAME");
        c.User.Username = username;
        c.User.Password = c.Body.Str("password") ?? c.User.Password;
        c.User.Country = c.Body.Str("country") ?? c.User.Country;
        return Results.Ok();
    }

    private static User ByEmail(string email) => Store.Users.Values.FirstOrDefault(u => Store.Same(u.Email, email));

    /// <summary>A user name made from the e-mail's name, numbered when taken.</summary>
    private static User NewUser(string email)
    {
        var name = Regex.Replace(email?.Split('@')[0] ?? "", "[^A-Za-z0-9_.]", "");
        name = name.Length == 0 ? "player" : name;
        var username = name;
        for (var n = 2; Store.Users.Values.Any(u => Store.Same(u.Username, username)); n++)
            username = name + n;
        var user = new User { Id = Store.NextId(), Email = email, Username = username };
        Store.Users[user.Id] = user;
        return user;
    }

    private static void AddDevice(User user, JsonNode device)
    {
        var installationId = device.Str("installation_id");
        if (installationId != null)
            user.Devices[installationId] = device.Str("notification_id");
    }

    /// <summary>The session goes in a cookie; the client keeps the part before the first ';'.</summary>
    private static IResult SignedIn(Call c, User user, bool isNew)
    {
        var token = Guid.NewGuid().ToString("N");
        Store.Sessions[token] = user.Id;
        c.Context.Response.Headers.Append("Set-Cookie", "session=" + token + "; Path=/; HttpOnly");
        return Http.Json(new { id = user.Id, email = user.Email, username = user.Username, has_pass = user.Password != null, is_new_user = isNew });
    }

    /// <summary>Country field of the Eter-Agent header (1|os|model|tablet|api|paid|version|lang|oslang|COUNTRY|wifi).</summary>
    private static string AgentCountry(Call c)
    {
        var fields = c.Context.Request.Headers["Eter-Agent"].ToString().Split('|');
        return fields.Length > 9 ? fields[9] : "";
    }
}
