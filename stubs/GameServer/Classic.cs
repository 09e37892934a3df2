/*
 * Games are kept in Store.Games by id, with slots 1 and 2 of Players holding the two user ids, so
 * 3 - me gives the opponent's slot. Create puts a random request into the oldest random game of
 * that language still waiting for its second player, else starts a new one; a friend game names
 * its opponent by Facebook id or user id. Viewing a game in the player's turn builds a spin when
 * there is none, drawing 3 questions per category that have not been asked in this game; Answer
 * clears the spin, so the next view draws a fresh one. Answer goes by the last answer sent: a
 * wrong one costs a life and passes the turn, and a right one adds a charge (at most 3) or, on a
 * crown step, wins a category not yet won. Winning all categories, or having more after round 25,
 * ends the game and pays the winner. ExpireGames runs for the dashboard, for Create and for each
 * game endpoint, and it gives the win to the player not in turn once a turn has waited more than 3
 * days.
 */
namespace GameServer;

public class StepQuestions
{
    public Question Question, PowerUp, SecondChance;
}

public class Game
{
    public long Id;
    public string Language;
    public bool IsRandom;
    public long[] Players = new long[3];   // [1] and [2]; 0 while a random game waits for its opponent
    public List<string>[] Crowns = { null, new(), new() };
    public int[] Charges = new int[3];
    public int Turn = 1, Round = 1;
    public string Status = "ACTIVE";       // ACTIVE, PENDING_APPROVAL (the invited friend has not played yet), ENDED
    public string SpinType;                // NORMAL or CROWN, with Spin the questions of the player in turn
    public List<StepQuestions> Spin;
    public HashSet<long> Asked = new();
    public DateTime Created = Store.Now, LastMove = Store.Now;
    public DateTime? Ended;
    public string EndedReason;
    public long Winner;
    public Dictionary<long, int> RouletteSpins = new();

    public int PlayerNumber(long userId) => Players[1] == userId ? 1 : Players[2] == userId ? 2 : 0;
}

/// <summary>
/// Classic games (HttpClassicModeGateway) and their reward roulette (HttpRouletteApiGateway).
/// A right answer charges the crown bar; with 3 charges the spin is a crown step, one question
/// set per character still to win. A wrong answer passes the turn; all six characters win.
/// </summary>
public static class Classic
{
    private const int FullCharge = 3, MaxRounds = 25, DaysToPlayTurn = 3;

    private static readonly (string Type, int Quantity)[] Wheel =
        { ("GOLD", 5), ("EMPTY", 0), ("GOLD", 10), ("GOLD", 5), ("GOLD", 20), ("EMPTY", 0), ("GOLD", 15), ("GOLD", 50) };

    public static void Map(WebApplication app)
    {
        Http.User(app, "POST", "/v4/games", Create);
        Http.User(app, "GET", "/v4/games/{game:long}", c => WithGame(c, g => Http.Json(View(g, c.User))));
        Http.User(app, "POST", "/v4/games/{game:long}/answers", c => WithGame(c, g => Answer(c, g)));
        Http.User(app, "POST", "/v4/games/{game:long}/actions", c => WithGame(c, g => Act(c, g)));
        Http.User(app, "GET", "/dashboard", c =>
        {
            ExpireGames();
            var games = Store.Games.Values.Where(g => g.PlayerNumber(c.User.Id) != 0).OrderByDescending(g => g.LastMove);
            return Http.Json(new { days_since_join = (int) (Store.Now - c.User.Created).TotalDays, list = games.Select(g => View(g, c.User)).ToList() });
        });
        Http.User(app, "GET", "/games/{game:long}/roulette", c => WithGame(c, g => Http.Json(new
        {
            type = RouletteType(g, c.User),
            rewards = Wheel.Select(r => new { type = r.Type, quantity = r.Quantity })
        })));
        Http.User(app, "POST", "/games/{game:long}/roulette", c => WithGame(c, g => SpinRoulette(c.User, g)));
    }

    private static IResult WithGame(Call c, Func<Game, IResult> action)
    {
        if (!Store.Games.TryGetValue(c.Id("game"), out var game) || game.PlayerNumber(c.User.Id) == 0)
            return Http.Error(404, "GAME_NOT_FOUND");
        ExpireGames();
        return action(game);
    }

    /// <summary>A random game joins the oldest one waiting for an opponent, else it starts one.</summary>
    private static IResult Create(Call c)
    {
        ExpireGames();
        var language = c.Body.Str("language") ?? "EN";
        Game game;
        if (c.Body.Str("opponent_selection_type") == "RANDOM")
        {
            game = Store.Games.Values
                .Where(g => g.IsRandom && g.Status == "ACTIVE" && g.Turn == 2 && g.Players[2] == 0 && g.Players[1] != c.User.Id && Store.Same(g.Language, language))
                .OrderBy(g => g.LastMove).FirstOrDefault();
            if (game != null)
                game.Players[2] = c.User.Id;
        }
        else
        {
            var wanted = c.Body["opponent"];
            var facebookId = wanted.Str("facebook_id");
            var opponent = facebookId != null
                ? Store.Users.Values.FirstOrDefault(u => u.FacebookId == facebookId)
                : Store.Users.GetValueOrDefault(wanted.Long("id"));
            if (opponent == null || opponent == c.User)
                return Http.Error(400, "OPPONENT_NOT_FOUND");
            game = NewGame(language, false, c.User.Id, opponent.Id);
        }
        game ??= NewGame(language, true, c.User.Id, 0);
        return Http.Json(View(game, c.User));
    }

    private static Game NewGame(string language, bool random, long playerOne, long playerTwo)
    {
        var game = new Game { Id = Store.NextId(), Language = language, IsRandom = random };
        game.Players[1] = playerOne;
        game.Players[2] = playerTwo;
        Store.Games[game.Id] = game;
        return game;
    }

    /// <summary>The last answer decides the step: earlier ones were retried with another chance.</summary>
    private static IResult Answer(Call c, Game g)
    {
        var me = g.PlayerNumber(c.User.Id);
        var answers = c.Body.List("answers").ToList();
        if (g.Status == "ENDED" || g.Turn != me)
            return Http.Error(400, "NOT_YOUR_TURN");
        if (answers.Count == 0)
            return Http.Error(400, "NO_ANSWERS");
        Store.Spend(c.User, c.Body["consumables"]);
        var opponentType = g.IsRandom ? "RANDOM" : "FRIENDS";
        var right = false;
        string category = null;
        foreach (var answer in answers)
        {
            var id = answer.Long("id");
            right = Store.IsRight(id, answer.Long("answer", -1));
            category = Store.Questions.TryGetValue(id, out var q) ? q.Category : answer.Str("category")?.ToUpperInvariant();
            Missions.Record(c.User, "ANSWER", category, opponentType);
            if (right)
            {
                Missions.Record(c.User, "CORRECT_ANSWER", category, opponentType);
                Missions.Record(c.User, "CATEGORY_CORRECT_ANSWER", category, opponentType);
            }
        }

        var crownStep = (c.Body.Str("type") ?? g.SpinType) == "CROWN";
        g.Spin = null;
        g.LastMove = Store.Now;
        if (g.Status == "PENDING_APPROVAL")
            g.Status = "ACTIVE";
        if (crownStep)
            g.Charges[me] = 0;
        if (!right)
        {
            Economy.SpendLife(c.User);
            Missions.Record(c.User, "SHIFT_TURN", category, opponentType);
            PassTurn(g);
        }
        else if (!crownStep)
            g.Charges[me] = Math.Min(FullCharge, g.Charges[me] + 1);
        else if (category != null && !g.Crowns[me].Contains(category))
        {
            g.Crowns[me].Add(category);
            Economy.AddPoints(c.User, 1);
            Missions.Record(c.User, "WIN_CHARACTER", category, opponentType);
            Missions.Record(c.User, "WIN_CATEGORY_CHARACTER", category, opponentType);
            if (g.Crowns[me].Count == Store.Categories.Length)
                End(g, c.User.Id, "NORMAL");
            else if (me == 1 && g.Round == 1 && g.Crowns[me].Count == 3)
                PassTurn(g);
        }
        return Http.Json(View(g, c.User));
    }

    private static IResult Act(Call c, Game g)
    {
        var me = g.PlayerNumber(c.User.Id);
        switch (c.Body.Str("action"))
        {
            case "RESIGN" when g.Status != "ENDED":
                End(g, g.Players[3 - me], "RESIGNED");
                break;
            case "REJECT" when g.Status == "PENDING_APPROVAL" && me == 2:
                End(g, 0, "REJECTED");
                break;
            default:
                return Http.Error(400, "ACTION_NOT_ALLOWED");
        }
        return Http.Json(View(g, c.User));
    }

    /// <summary>Player two ends each round; after the last round the most characters win.</summary>
    private static void PassTurn(Game g)
    {
        g.Spin = null;
        if (g.Turn == 1)
        {
            g.Turn = 2;
            if (!g.IsRandom && g.Round == 1)
                g.Status = "PENDING_APPROVAL";
            return;
        }
        g.Turn = 1;
        if (++g.Round > MaxRounds)
        {
            g.Round = MaxRounds;
            var difference = g.Crowns[1].Count - g.Crowns[2].Count;
            End(g, difference > 0 ? g.Players[1] : difference < 0 ? g.Players[2] : 0, "NORMAL");
        }
    }

    /// <summary>The winner gets the game's gold and crowns.</summary>
    private static void End(Game g, long winner, string reason)
    {
        g.Status = "ENDED";
        g.Ended = Store.Now;
        g.EndedReason = reason;
        g.Winner = winner;
        g.Spin = null;
        if (Store.Users.TryGetValue(winner, out var user))
        {
            user.Items["gold"] += Economy.GoldWhenWonGame;
            Economy.AddPoints(user, Economy.CrownsWhenWonGame);
        }
    }

    /// <summary>A turn not played within the days allowed loses the game.</summary>
    private static void ExpireGames()
    {
        foreach (var g in Store.Games.Values.Where(g => g.Status != "ENDED" && Store.Now > g.LastMove.AddDays(DaysToPlayTurn)))
            End(g, g.Players[3 - g.Turn], "EXPIRED");
    }

    private static void NewSpin(Game g)
    {
        var crown = g.Charges[g.Turn] >= FullCharge;
        var categories = crown
            ? Store.Categories.Except(g.Crowns[g.Turn])
            : new[] { Store.Categories[Random.Shared.Next(Store.Categories.Length)] };
        g.SpinType = crown ? "CROWN" : "NORMAL";
        g.Spin = categories.Select(category =>
        {
            var questions = Store.Pick(g.Language, category, 3, g.Asked);
            g.Asked.UnionWith(questions.Select(q => q.Id));
            return new StepQuestions { Question = questions[0], PowerUp = questions[1 % questions.Count], SecondChance = questions[2 % questions.Count] };
        }).ToList();
    }

    /// <summary>The game as the client's GameResponse reads it, seen by one of its players.</summary>
    private static object View(Game g, User user)
    {
        var me = g.PlayerNumber(user.Id);
        var myTurn = g.Status != "ENDED" && g.Turn == me;
        if (myTurn && g.Spin == null)
            NewSpin(g);
        var opponent = Store.Users.GetValueOrDefault(g.Players[3 - me]);
        return new
        {
            id = g.Id,
            language = g.Language,
            type = "NORMAL",
            opponent = opponent?.Profile() ?? new { id = 0L },
            spins_data = new { spins = myTurn ? new[] { Spin(g) } : new object[0] },
            my_turn = myTurn,
            enough_lives_to_play = Economy.HasLives(user),
            game_status = g.Status,
            sub_status = g.Status == "PENDING_APPROVAL" ? "P2_WAITING_FIRST_TURN" : null,
            round_number = g.Round,
            my_player_number = me,
            player_one = new { charges = g.Charges[1], crowns = g.Crowns[1] },
            player_two = new { charges = g.Charges[2], crowns = g.Crowns[2] },
            win = g.Winner == user.Id,
            created = Store.Date(g.Created),
            ended_date = g.Ended == null ? null : Store.Date(g.Ended.Value),
            ended_reason = g.EndedReason,
            expiration_date = Store.Date(g.Ended ?? g.LastMove.AddDays(DaysToPlayTurn)),
            is_random = g.IsRandom,
            events = g.Ended == null ? null : new[] { new { type = "GAME_ENDED", crowns_reward = g.Winner == user.Id ? Economy.CrownsWhenWonGame : 0 } }
        };
    }

    private static object Spin(Game g) => new
    {
        type = g.SpinType,
        second_chance_available = true,
        questions = g.Spin.Select(s => new { question = Question(s.Question), powerup_question = Question(s.PowerUp), second_chance_question = Question(s.SecondChance) })
    };

    private static object Question(Question q) =>
        new { id = q.Id, text = q.Text, answers = q.Answers, correct_answer = q.Correct, category = q.Category, media_type = "TEXT" };

    /// <summary>The winner of a game spins once free, once more after a video.</summary>
    private static string RouletteType(Game g, User user) =>
        g.Winner != user.Id ? "NO_CONTENT" : g.RouletteSpins.GetValueOrDefault(user.Id) switch { 0 => "FREE", 1 => "VIDEO", _ => "NO_CONTENT" };

    private static IResult SpinRoulette(User user, Game g)
    {
        if (RouletteType(g, user) == "NO_CONTENT")
            return Http.Error(400, "NO_SPIN_LEFT");
        g.RouletteSpins[user.Id] = g.RouletteSpins.GetValueOrDefault(user.Id) + 1;
        var (type, quantity) = Wheel[Random.Shared.Next(Wheel.Length)];
        user.Items["gold"] += quantity;
        return Http.Json(new { type, quantity });
    }
}
