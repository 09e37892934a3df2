namespace GameServer;

public class MissionTask
{
    public string Type, Category, OpponentType;
    public int Goal, Reward, QuestionsQuantity, Progress;
}

public class Mission
{
    public long Id;
    public string Status = "NEW";   // NEW, IN_PROGRESS, PENDING_COLLECT (PENDING_DISMISS is read from the deadline)
    public DateTime Deadline;
    public List<MissionTask> Tasks;
    public int Current;   // tasks before it are finished, after it blocked

    public string CurrentStatus => Status == "IN_PROGRESS" && Store.Now > Deadline ? "PENDING_DISMISS" : Status;
}

/// <summary>
/// Missions (HttpMissionGateway): tasks done one after another within a day, counted from the
/// answers, characters and streaks played; each task done waits to be collected for its crowns.
/// </summary>
public static class Missions
{
    private const int HoursToFinish = 24;

    public static void Map(WebApplication app)
    {
        Http.User(app, "GET", "/missions/v2/progress", Progress);
        Http.User(app, "POST", "/missions/v2/{mission:long}", c => Act(c, "NEW", m =>
        {
            m.Status = "IN_PROGRESS";
            m.Deadline = Store.Now.AddHours(HoursToFinish);
        }));
        Http.User(app, "POST", "/missions/v2/{mission:long}/dismiss", c => Act(c, "PENDING_DISMISS", _ => c.User.Mission = null));
        Http.User(app, "POST", "/missions/v2/{mission:long}/collect", c => Act(c, "PENDING_COLLECT", m =>
        {
            Economy.AddPoints(c.User, m.Tasks[m.Current].Reward);
            if (m.Current < m.Tasks.Count - 1)
            {
                m.Current++;
                m.Status = "IN_PROGRESS";
            }
            else
                c.User.Mission = null;
        }));
    }

    /// <summary>204 (no mission) until the player's level opens the missions feature.</summary>
    private static IResult Progress(Call c)
    {
        if (Economy.Level(c.User) < Economy.FeaturesAtLevel["missions"])
            return Results.NoContent();
        var m = c.User.Mission ??= NewMission(c.User);
        var status = m.CurrentStatus;
        return Http.Json(new
        {
            mission = new
            {
                id = m.Id,
                status,
                seconds_remaining_to_finish = status == "NEW" ? HoursToFinish * 3600 : Math.Max(0, (long) (m.Deadline - Store.Now).TotalSeconds),
                tasks = m.Tasks.Select((t, i) => new
                {
                    status = i < m.Current ? "FINISHED" : i == m.Current ? "IN_PROGRESS" : "BLOCKED",
                    progress = t.Progress, goal = t.Goal, reward = t.Reward, type = t.Type, category = t.Category,
                    questions_quantity = t.QuestionsQuantity, opponent_type = t.OpponentType
                })
            }
        });
    }

    private static IResult Act(Call c, string expectedStatus, Action<Mission> action)
    {
        var m = c.User.Mission;
        if (m == null || m.Id != c.Id("mission") || m.CurrentStatus != expectedStatus)
            return Http.Error(400, "MISSION_NOT_" + expectedStatus);
        action(m);
        return Results.Ok();
    }

    /// <summary>One of three task lists in turn, with a category drawn for the category tasks.</summary>
    private static Mission NewMission(User user)
    {
        var category = Store.Categories[Random.Shared.Next(Store.Categories.Length)];
        var lists = new[]
        {
            new List<MissionTask>
            {
                new() { Type = "ANSWER", Goal = 5, Reward = 10 },
                new() { Type = "CORRECT_ANSWER", Goal = 5, Reward = 15 },
                new() { Type = "WIN_CHARACTER", Goal = 1, Reward = 25 }
            },
            new List<MissionTask>
            {
                new() { Type = "CATEGORY_CORRECT_ANSWER", Category = category, Goal = 3, Reward = 15 },
                new() { Type = "SHIFT_TURN", OpponentType = "RANDOM", Goal = 2, Reward = 10 },
                new() { Type = "WIN_CATEGORY_CHARACTER", Category = category, Goal = 1, Reward = 30 }
            },
            new List<MissionTask>
            {
                new() { Type = "STREAK_SINGLE_MODE", QuestionsQuantity = 3, Goal = 1, Reward = 20 },
                new() { Type = "CORRECT_ANSWER", OpponentType = "FRIENDS", Goal = 5, Reward = 20 },
                new() { Type = "WIN_CHARACTER", Goal = 2, Reward = 30 }
            }
        };
        return new Mission { Id = Store.NextId(), Tasks = lists[user.MissionsStarted++ % lists.Length] };
    }

    /// <summary>
    /// Counts a play toward the current task when it matches its type, category and opponent
    /// (RANDOM or FRIENDS), or a streak passing its questions quantity; a task reaching its goal
    /// waits to be collected, which opens the next.
    /// </summary>
    public static void Record(User user, string type, string category = null, string opponentType = null, int streakBefore = 0, int streak = 0)
    {
        var m = user.Mission;
        if (m == null || m.CurrentStatus != "IN_PROGRESS")
            return;
        var task = m.Tasks[m.Current];
        if (task.Type != type || (task.Category != null && !Store.Same(task.Category, category)) ||
            (task.OpponentType != null && task.OpponentType != opponentType) ||
            (task.QuestionsQuantity > 0 && (streakBefore >= task.QuestionsQuantity || streak < task.QuestionsQuantity)))
            return;
        if (++task.Progress >= task.Goal)
            m.Status = "PENDING_COLLECT";
    }
}
