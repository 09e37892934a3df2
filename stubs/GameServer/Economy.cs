/*
 * Serves the player's economy and progress as JSON through session-checked Http.User routes,
 * keeping all of this state on the shared User objects. Lives are not ticked by a timer: SyncLives
 * recomputes them from LivesAt whenever they are read, spent, refilled or claimed. Level turns a
 * stage's points into a level through the LevelPoints thresholds (stage 1 needs 1, 1, 2, 2, 3, 3,
 * so 2 points give level 2), and ChangeProgress grants LevelRewards for each level a change climbs
 * past. A purchase grants its items only when the receipt's Payload matches an HMAC-SHA256 of
 * "productId:TransactionID", and UsedReceipts lets each transaction grant once.
 */
namespace GameServer;

/// <summary>
/// The economy values (served as app settings) and what uses them: inventory and lives
/// (HttpInventoryApiGateway), minishop trades, progress (HttpProgressGateway) and the shop
/// (HttpApiShopGateway).
/// </summary>
public static class Economy
{
    public const int InitialGold = 100, GoldWhenWonGame = 20, CrownsWhenWonGame = 3, AnotherChanceCost = 10;
    public const int LivesLimit = 5, RefillLivesCost = 30, MaxStage = 40, LevelsPerStage = 6;
    /// <summary>FENIX_SECONDS_BETWEEN_REFILLS, else 600; a short one lets a lost life come back soon.</summary>
    public static int SecondsBetweenRefills = int.TryParse(Environment.GetEnvironmentVariable("FENIX_SECONDS_BETWEEN_REFILLS"), out var seconds) ? seconds : 600;
    public static readonly Dictionary<string, int> PowerUpCosts = new() { ["bomb"] = 5, ["skip"] = 5, ["double_guess"] = 5, ["extra_time"] = 5 };
    public static readonly Dictionary<string, (int Cost, int Quantity)> Trades = new()
    {
        ["bomb"] = (10, 3), ["skip"] = (10, 3), ["double_guess"] = (15, 3), ["extra_time"] = (15, 3)
    };
    public static readonly Dictionary<string, int> ConsumablesAtLevel = new() { ["bomb"] = 0, ["skip"] = 0, ["double_guess"] = 1, ["extra_time"] = 1 };
    public static readonly Dictionary<string, int> FeaturesAtLevel = new() { ["missions"] = 1, ["streaks_mode"] = 2 };

    /// <summary>Points (crowns) to pass level index 0..5 of a stage.</summary>
    public static int LevelPoints(int stage, int index) => stage + index / 2;

    public static int StagePoints(int stage) => Enumerable.Range(0, LevelsPerStage).Sum(i => LevelPoints(stage, i));

    public static List<(string Type, int Quantity)> StageRewards(int stage) =>
        new() { ("gold", 20 * stage), (PowerUpCosts.Keys.ElementAt((stage - 1) % 4), 2) };

    public static List<(string Type, int Quantity)> LevelRewards(int level) => new() { ("gold", 5 * level) };

    private static readonly object[] Products =
    {
        new { id = "gold_small", type = "consumable", store_identifier = "fenix.gold.small", reference_price = 0.99, skin = "standard_product",
            name = "Gold x100", items = new Dictionary<string, int> { ["gold"] = 100 }, purchasable = true },
        new { id = "gold_big", type = "consumable", store_identifier = "fenix.gold.big", reference_price = 4.99, skin = "standard_product",
            name = "Gold x600", items = new Dictionary<string, int> { ["gold"] = 600 }, offer_type = "recommended", purchasable = true },
        new { id = "power_ups", type = "consumable", store_identifier = "fenix.bundle.power_ups", reference_price = 2.99, skin = "standard_bundle",
            name = "Power-ups pack", items = new Dictionary<string, int> { ["bomb"] = 5, ["skip"] = 5, ["double_guess"] = 5, ["extra_time"] = 5 },
            offer_type = "sale", offer_benefit = 20, purchasable = true },
        new { id = "vip_pass", type = "subscription", store_identifier = "fenix.vip.monthly", reference_price = 3.99, skin = "vip_pass_subscription",
            name = "VIP pass", items = new Dictionary<string, int> { ["gold"] = 50 }, purchasable = true,
            duration_amount = 1, duration_unit = "months", free_trial_available = true }
    };

    private static readonly string[] ProductIds = { "gold_small", "gold_big", "power_ups", "vip_pass" };

    public static void Map(WebApplication app)
    {
        Http.User(app, "GET", "/app/settings", _ => Http.Json(AppSettings()));
        Http.User(app, "GET", "/inventory", c => Http.Json(Inventory(c.User)));
        Http.User(app, "POST", "/inventory/refill-lives", RefillLives);
        Http.User(app, "POST", "/trade-consumables", Trade);
        Http.User(app, "GET", "/progress", c => Http.Json(Progress(c.User)));
        Http.User(app, "POST", "/progress", AdvanceStage);
        Http.User(app, "GET", "/v2/products", _ => Http.Json(new { products = Products }));
        Http.User(app, "POST", "/purchases", Purchase);
        Http.User(app, "POST", "/subscriptions/{subscription}", c =>
            Http.Json(new { is_valid = Paid(c.Body.Str("receipt"), (string) c.Context.Request.RouteValues["subscription"]) != null }));
        Http.User(app, "DELETE", "/subscriptions/{subscription}", _ => Results.Ok());
    }

    // The key the billing stand-in (stubs/UnityEngine.Purchasing) signs paid receipts with.
    private const string StoreKey = "fenix-store-stand-in";
    // Receipts the billing stand-in signed for a paid purchase, by transaction, with their buyer.
    private static readonly Dictionary<string, long> UsedReceipts = new();

    /// <summary>The receipt's transaction if the billing stand-in signed it for this product, else null.</summary>
    private static string Paid(string receipt, string productId)
    {
        try
        {
            var json = System.Text.Json.Nodes.JsonNode.Parse(receipt ?? "");
            var transaction = (string) json?["TransactionID"];
            using var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(StoreKey));
            var signature = Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(productId + ":" + transaction)));
            return transaction != null && signature == (string) json?["Payload"] ? transaction : null;
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
    }

    /// <summary>A consumable's items are given once per paid receipt.</summary>
    private static IResult Purchase(Call c)
    {
        var id = c.Body.Str("product_id");
        if (!ProductIds.Contains(id))
            return Http.Error(400, "UNKNOWN_PRODUCT");
        var transaction = Paid(c.Body.Str("receipt"), id);
        if (transaction == null)
            return Http.Json(new { result = "invalid_receipt" });
        if (UsedReceipts.TryGetValue(transaction, out var buyer))
            return Http.Json(new { result = buyer == c.User.Id ? "already_applied" : "receipt_used_by_other" });
        UsedReceipts[transaction] = c.User.Id;
        var product = System.Text.Json.JsonSerializer.SerializeToNode(Products[Array.IndexOf(ProductIds, id)]);
        Grant(c.User, product["items"].AsObject().Select(i => (i.Key, (int) i.Value)).ToList());
        return Http.Json(new { result = "confirmed" });
    }

    private static object AppSettings()
    {
        var powerUps = new { items_cost = PowerUpCosts };
        return new
        {
            initial_bundle = new { gold = InitialGold },
            classic_mode = new { rewards = new { gold_when_won_game = GoldWhenWonGame }, another_chance = new { cost = AnotherChanceCost }, power_ups = powerUps },
            streak_mode = new { another_chance = new { cost = AnotherChanceCost }, power_ups = powerUps },
            pay_to_refill_lives = new { cost = RefillLivesCost },
            user_progress = new
            {
                level_rewards = new { levels = Enumerable.Range(1, MaxStage * LevelsPerStage - 1).Select(l => new { level = l, rewards = Json(LevelRewards(l)) }) },
                stages = Enumerable.Range(1, MaxStage).Select(s => new { number = s, rewards = Json(StageRewards(s)) })
            },
            tradeable_consumables = Trades.ToDictionary(t => t.Key, t => new { cost = t.Value.Cost, quantity = t.Value.Quantity, currency = "gold" }),
            features = new
            {
                consumables = ConsumablesAtLevel.Select(f => new { consumable = f.Key, enable_at_level = f.Value }),
                main = FeaturesAtLevel.Select(f => new { name = f.Key, enable_at_level = f.Value })
            }
        };
    }

    public static IEnumerable<object> Json(List<(string Type, int Quantity)> rewards) => rewards.Select(r => new { type = r.Type, quantity = r.Quantity });

    /// <summary>Lives come back one every SecondsBetweenRefills up to the limit, counted when read.</summary>
    public static void SyncLives(User user)
    {
        var gained = user.Lives >= LivesLimit ? 0 : (int) ((Store.Now - user.LivesAt).TotalSeconds / SecondsBetweenRefills);
        user.Lives = Math.Min(Math.Max(LivesLimit, user.Lives), user.Lives + gained);
        user.LivesAt = user.Lives >= LivesLimit ? Store.Now : user.LivesAt.AddSeconds(gained * SecondsBetweenRefills);
    }

    public static void SpendLife(User user, int amount = 1)
    {
        SyncLives(user);
        user.Lives = Math.Max(0, user.Lives - amount);
    }

    public static bool HasLives(User user)
    {
        SyncLives(user);
        return user.Lives > 0;
    }

    public static object Inventory(User user)
    {
        SyncLives(user);
        var live = new { amount = user.Lives, infinite = false };
        var items = user.Items.ToDictionary(i => i.Key, i => (object) new { amount = i.Value });
        items["live"] = live;
        int? untilRefill = user.Lives < LivesLimit ? SecondsBetweenRefills - (int) (Store.Now - user.LivesAt).TotalSeconds : null;
        var level = Level(user);
        return new
        {
            lives = live,
            inventory = items,
            refill = new { live = new { limit = LivesLimit, seconds_between_refills = SecondsBetweenRefills, seconds_until_refill = untilRefill } },
            features = new
            {
                consumables = ConsumablesAtLevel.ToDictionary(f => f.Key, f => level >= f.Value ? "ENABLED" : "DISABLED"),
                main = FeaturesAtLevel.ToDictionary(f => f.Key, f => level >= f.Value ? "ENABLED" : "DISABLED")
            }
        };
    }

    /// <summary>Paid in gold; adds a full stock of lives on top, as the client does on its side.</summary>
    private static IResult RefillLives(Call c)
    {
        if (c.User.Items["gold"] < RefillLivesCost)
            return Http.Error(400, "NOT_ENOUGH_GOLD");
        SyncLives(c.User);
        c.User.Items["gold"] -= RefillLivesCost;
        c.User.Lives += LivesLimit;
        return Results.Ok();
    }

    private static IResult Trade(Call c)
    {
        var key = c.Body.Str("consumable") ?? "";
        if (!Trades.TryGetValue(key, out var trade))
            return Http.Error(400, "UNKNOWN_CONSUMABLE");
        var success = c.User.Items["gold"] >= trade.Cost;
        if (success)
        {
            c.User.Items["gold"] -= trade.Cost;
            c.User.Items[key] += trade.Quantity;
        }
        return Http.Json(new { success, inventory = Inventory(c.User) });
    }

    /// <summary>The level as the client's Stage.GetLevelFromPoints counts it: (stage - 1) * 6 + levels passed.</summary>
    public static int Level(User user)
    {
        if (user.Stage > MaxStage)
            return MaxStage * LevelsPerStage - 1;
        int index = 0, needed = LevelPoints(user.Stage, 0);
        while (index < LevelsPerStage - 1 && user.Points >= needed)
            needed += LevelPoints(user.Stage, ++index);
        return (user.Stage - 1) * LevelsPerStage + index;
    }

    public static void Grant(User user, List<(string Type, int Quantity)> rewards)
    {
        foreach (var (type, quantity) in rewards)
        {
            if (type == "live")
                user.Lives += quantity;
            else
                user.Items[type] = user.Items.GetValueOrDefault(type) + quantity;
        }
    }

    /// <summary>Crowns won anywhere are progress points; every level reached gives its reward.</summary>
    public static void AddPoints(User user, int points) => ChangeProgress(user, () => user.Points += points);

    private static void ChangeProgress(User user, Action change)
    {
        if (user.Stage > MaxStage)
            return;
        var before = Level(user);
        change();
        for (var level = before + 1; level <= Level(user); level++)
            Grant(user, LevelRewards(level));
    }

    /// <summary>With the stage's points reached, its rewards are given and the next stage starts.</summary>
    private static IResult AdvanceStage(Call c)
    {
        var user = c.User;
        if (user.Stage <= MaxStage && user.Points >= StagePoints(user.Stage))
        {
            Grant(user, StageRewards(user.Stage));
            ChangeProgress(user, () =>
            {
                user.Points -= StagePoints(user.Stage);
                user.Stage++;
            });
        }
        return Http.Json(Progress(user));
    }

    private static object Progress(User user) => new
    {
        level = Level(user),
        points = user.Points,
        state = user.Stage > MaxStage ? "FINISHED" : "IN_PROGRESS",
        stage = user.Stage > MaxStage ? null : new
        {
            number = user.Stage,
            levels = Enumerable.Range(0, LevelsPerStage).ToDictionary(i => "level_" + (i + 1), i => new { points = LevelPoints(user.Stage, i) }),
            rewards = Json(StageRewards(user.Stage))
        }
    };
}
