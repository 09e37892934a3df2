namespace GameServer;

public class Challenge
{
    public DateTime Ends;
    public int Stage;   // index of the stage being played; Goals.Length once all are done
}

public class StreakGame
{
    public int Goal, Streak;
    public string Language;
    public List<Question> Questions;
}

/// <summary>
/// Streaks (HttpStreaksModeApiGateway): a daily challenge of three stages, each won by a streak of
/// right answers as long as its goal; one wrong answer loses the stage.
/// </summary>
public static class Streaks
{
    private static readonly int[] Goals = { 3, 6, 10 };
    private static readonly int[] Crowns = { 2, 3, 5 };
    private const int QuestionsPerRequest = 5;

    public static void Map(WebApplication app)
    {
        Http.User(app, "GET", "/streaks", c => Http.Json(ChallengeOf(c.User)));
        Http.User(app, "POST", "/streaks/games", Start);
        Http.User(app, "POST", "/streaks/games/guesses", Guesses);
    }

    private static object ChallengeOf(User user)
    {
        if (user.Challenge == null || Store.Now > user.Challenge.Ends)
            user.Challenge = new Challenge { Ends = Store.Now.AddDays(1) };
        var challenge = user.Challenge;
        return new
        {
            current_stage_index = challenge.Stage,
            completed = challenge.Stage >= Goals.Length,
            seconds_left = (int) (challenge.Ends - Store.Now).TotalSeconds,
            stages = Goals.Select((goal, i) => new { goal, rewards = new { crowns = new { amount = Crowns[i] } } })
        };
    }

    private static IResult Start(Call c)
    {
        ChallengeOf(c.User);
        if (c.User.Challenge.Stage >= Goals.Length)
            return Http.Error(400, "CHALLENGE_COMPLETED");
        var game = c.User.StreakGame = new StreakGame { Goal = Goals[c.User.Challenge.Stage], Language = c.Body.Str("language") ?? "EN" };
        return Http.Json(GameOf(game));
    }

    /// <summary>Hands out the next questions, as many as the goal still needs (at most five).</summary>
    private static object GameOf(StreakGame game)
    {
        game.Questions = Store.Pick(game.Language, null, Math.Min(QuestionsPerRequest, game.Goal - game.Streak));
        return new
        {
            goal = game.Goal,
            streak = game.Streak,
            questions = game.Questions.Select(q => new { id = q.Id, text = q.Text, category = q.Category, answers = q.Answers, correct = q.Correct })
        };
    }

    /// <summary>"lost" on a wrong answer not saved by another chance, "win" (stage unlocked) at the goal, else more questions.</summary>
    private static IResult Guesses(Call c)
    {
        var user = c.User;
        var game = user.StreakGame;
        if (game == null)
            return Http.Error(400, "NO_STREAK_GAME");
        Store.Spend(user, c.Body["consumables"]);
        var before = game.Streak;
        var lost = false;
        foreach (var guess in c.Body.List("guesses"))
        {
            if (Store.IsRight(guess.Long("question_id"), guess.Long("guess_index", -1)))
                game.Streak++;
            else if (!guess.Bool("second_chance_used"))
                lost = true;
        }
        Missions.Record(user, "STREAK_SINGLE_MODE", streakBefore: before, streak: game.Streak);

        if (lost)
        {
            user.StreakGame = null;
            Economy.SpendLife(user);
            return Http.Json(new { status = "lost", challenge = ChallengeOf(user) });
        }
        if (game.Streak >= game.Goal)
        {
            user.StreakGame = null;
            Economy.AddPoints(user, Crowns[user.Challenge.Stage]);
            user.Challenge.Stage++;
            return Http.Json(new { status = "win", stage_unlocked = true, challenge = ChallengeOf(user) });
        }
        return Http.Json(new { status = "in_progress", challenge = ChallengeOf(user), game = GameOf(game) });
    }
}
