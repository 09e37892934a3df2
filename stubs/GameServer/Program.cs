// Stand-in for the game's server: answers what the client's Http*Gateway classes send, with the
// JSON their Response classes read. In-memory state, listening on 127.0.0.1 only.
// Start: dotnet run --project stubs/GameServer -- --port 5080 (or FENIX_SERVER_PORT; default 5080),
// then point the client at http://127.0.0.1:PORT/api (PlayerPrefs "api_environment").
using System.Text.RegularExpressions;
using GameServer;

var portArgument = Array.IndexOf(args, "--port");
var port = portArgument >= 0 && portArgument + 1 < args.Length
    ? args[portArgument + 1]
    : Environment.GetEnvironmentVariable("FENIX_SERVER_PORT") ?? "5080";
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://127.0.0.1:" + port);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

Store.LoadQuestions(Path.Combine(AppContext.BaseDirectory, "questions.json"));

// The client joins its URLs with doubled slashes (".../fenix//users/7", "/v4//login"): routing
// sees them collapsed.
app.Use(async (context, next) =>
{
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "", "/{2,}", "/"));
    await next();
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
});
app.UseRouting();

Accounts.Map(app);
Economy.Map(app);
Missions.Map(app);
Classic.Map(app);
Streaks.Map(app);
Battles.Map(app);
Social.Map(app);

Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/api");
app.Run();
