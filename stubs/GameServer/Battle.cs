/*
 * Start matches battles: a player without a battle joins the first waiting battle of the same mode
 * and language as team B, which starts the SecondsToPlay clock, or else opens a new one as team A;
 * either way one life is spent. State is worked out on each read from Ends, Created and the
 * chances left, so a battle expires or finishes without any call changing it. Update adds one
 * streak's right answers to the player's score in the sent category and spends a chance. Finish
 * pays 5 crowns for a win, 2 for a tie and none otherwise, then clears the player's battle.
 */
namespace GameServer;

public class BattlePlayer
{
    public User User;
    public int Chances = Battles.ChancesByPlayer;
    public Dictionary<string, int> Scores = new();   // category name as the client sends it -> right answers
}

public class Battle
{
    public long Id;
    public string Mode, Language;
    public DateTime Created = Store.Now;
    public DateTime? Ends;                          // set when the opponent joins
    public List<BattlePlayer>[] Teams = { new(), new() };

    public IEnumerable<BattlePlayer> Players => Teams[0].Concat(Teams[1]);

    public string State =>
        Ends == null ? (Store.Now > Created.AddHours(Battles.HoursToWaitOpponent) ? "EXPIRED" : "WAITING_OPPONENTS")
        : Store.Now >= Ends || Players.All(p => p.Chances == 0) ? "FINISHED" : "ACTIVE";
}

/// <summary>
/// Duel battles (HttpBattleGateway): two players, ten chances each, a few minutes once the
/// opponent joins. Each chance is a streak in one category; a team wins a category with more
/// right answers in it, and the battle with more categories won.
/// </summary>
public static class Battles
{
    public const int ChancesByPlayer = 10, HoursToWaitOpponent = 24;
    private const int SecondsToPlay = 600;

    public static void Map(WebApplication app)
    {
        Http.User(app, "POST", "/v1/battle/game", Start);
        Http.User(app, "PUT", "/v1/battle/game", Update);
        Http.User(app, "GET", "/v1/battle/game", c => c.User.Battle == null ? Results.NoContent() : Http.Json(View(c.User.Battle, c.User)));
        Http.User(app, "POST", "/v1/battle/questions", c =>
        {
            var language = c.Body.Str("language");
            var questions = c.Body.List("categories_id").SelectMany(category => Store.Pick(language, category.GetValue<string>(), int.MaxValue));
            return Http.Json(new
            {
                questions = questions.Select(q => new { id = q.Id, text = q.Text, category = q.Category, answers = q.Answers, correct = q.Correct })
            });
        });
        Http.User(app, "POST", "/v1/battle/finish", Finish);
    }

    /// <summary>The player's battle if not yet claimed, else one waiting for an opponent, else a new one.</summary>
    private static IResult Start(Call c)
    {
        var mode = c.Body.Str("battle_mode") ?? "DUEL";
        var language = c.Body.Str("language") ?? "EN";
        if (c.User.Battle == null)
        {
            var battle = Store.Battles.FirstOrDefault(b => b.State == "WAITING_OPPONENTS" && b.Mode == mode && Store.Same(b.Language, language));
            if (battle == null)
            {
                battle = new Battle { Id = Store.NextId(), Mode = mode, Language = language };
                Store.Battles.Add(battle);
                battle.Teams[0].Add(new BattlePlayer { User = c.User });
            }
            else
            {
                battle.Teams[1].Add(new BattlePlayer { User = c.User });
                battle.Ends = Store.Now.AddSeconds(SecondsToPlay);
            }
            c.User.Battle = battle;
            Economy.SpendLife(c.User);
        }
        return Http.Json(View(c.User.Battle, c.User));
    }

    /// <summary>One streak: every right answer scores in the category, and a chance is spent.</summary>
    private static IResult Update(Call c)
    {
        var battle = c.User.Battle;
        if (battle == null)
            return Http.Error(400, "NO_BATTLE");
        var player = battle.Players.First(p => p.User == c.User);
        if ((battle.State == "ACTIVE" || battle.State == "WAITING_OPPONENTS") && player.Chances > 0)
        {
            Store.Spend(c.User, c.Body["consumables"]);
            var category = c.Body.Str("category_id") ?? "";
            var right = c.Body.List("answers").Count(a => Store.IsRight(a.Long("question_id"), a.Long("answer_index", -1)));
            player.Scores[category] = player.Scores.GetValueOrDefault(category) + right;
            player.Chances--;
        }
        return Http.Json(View(battle, c.User));
    }

    /// <summary>Once the battle is over, gives the player's crowns and lets a new battle start.</summary>
    private static IResult Finish(Call c)
    {
        var battle = c.User.Battle;
        if (battle == null || (battle.State != "FINISHED" && battle.State != "EXPIRED"))
            return Http.Error(400, "BATTLE_NOT_OVER");
        Economy.AddPoints(c.User, Reward(battle, c.User));
        c.User.Battle = null;
        return Results.Ok();
    }

    private static int Score(List<BattlePlayer> team, string category) =>
        team.Sum(p => p.Scores.Where(s => Store.Same(s.Key, category)).Sum(s => s.Value));

    private static int CategoriesWon(Battle b, int team) =>
        Store.Categories.Count(category => Score(b.Teams[team], category) > Score(b.Teams[1 - team], category));

    private static int MyTeam(Battle b, User user) => b.Teams[0].Any(p => p.User == user) ? 0 : 1;

    private static string Result(Battle b, User user)
    {
        if (b.State != "FINISHED")
            return "NO_RESULT";
        var mine = MyTeam(b, user);
        var difference = CategoriesWon(b, mine) - CategoriesWon(b, 1 - mine);
        return difference > 0 ? "WIN" : difference < 0 ? "LOSE" : "TIE";
    }

    private static int Reward(Battle b, User user) => Result(b, user) switch { "WIN" => 5, "TIE" => 2, _ => 0 };

    /// <summary>The battle as the client's BattleResponse reads it.</summary>
    private static object View(Battle b, User user)
    {
        var state = b.State;
        var reward = Reward(b, user);
        return new
        {
            id = b.Id,
            state,
            my_team_status = Result(b, user),
            team_progress_a = Team(b, 0),
            team_progress_b = Team(b, 1),
            seconds_left = b.Ends == null ? (state == "EXPIRED" ? 0 : SecondsToPlay) : Math.Max(0, (int) (b.Ends.Value - Store.Now).TotalSeconds),
            battle_score_mode = "STREAK",
            battle_mode = b.Mode,
            chances_by_player = ChancesByPlayer,
            rewards = reward > 0 ? new[] { new { type = "crowns", quantity = reward } } : new object[0]
        };
    }

    private static object Team(Battle b, int team) => new
    {
        team_id = team == 0 ? "A" : "B",
        players_progress = b.Teams[team].Select(p => new
        {
            player = p.User.Profile(),
            chances = p.Chances,
            score_by_categories = p.Scores.Select(s => new { category_id = s.Key, score = s.Value })
        }),
        categories_won = CategoriesWon(b, team),
        questions_guessed = b.Teams[team].Sum(p => p.Scores.Values.Sum())
    };
}
