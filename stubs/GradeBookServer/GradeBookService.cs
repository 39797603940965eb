// Stand-in for the school's gradebook service: starts the routes on loopback over the in-memory
// store. `dotnet run --project stubs/GradeBookServer -- --urls http://127.0.0.1:5080 [--data file]`.
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GradeBookServer
{
    /// <summary>
    /// Builds and starts the service; the tests start it in their own process through StartAsync.
    /// </summary>
    public static class GradeBookService
    {
        /// <summary>JSON as the app's Newtonsoft writes it: names as declared.</summary>
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static async Task Main(string[] args)
        {
            IConfiguration options = new ConfigurationBuilder().AddCommandLine(args).Build();
            RunningService service = await StartAsync(options["urls"] ?? "http://127.0.0.1:5080", options["data"]);
            Console.WriteLine("Gradebook service stand-in listening on " + service.Url);
            await service.App.WaitForShutdownAsync();
        }

        /// <summary>
        /// Starts the service on a loopback URL (port 0 picks a free one) with the data file
        /// (default: school.json beside the program) and returns it with its store and bound URL.
        /// </summary>
        public static async Task<RunningService> StartAsync(string url, string dataFile = null)
        {
            if (url.Split(';').Any(x => !new Uri(x).IsLoopback))
            {
                throw new ArgumentException("The service listens on loopback only: " + url);
            }
            SchoolStore store = SchoolStore.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "school.json"));
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            AccountRoutes.Map(app, store);
            GradeBookRoutes.Map(app, store);
            ScoreRoutes.Map(app, store);
            AttendanceRoutes.Map(app, store);
            DemographicsRoutes.Map(app, store);
            await app.StartAsync();
            string bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new RunningService(app, store, bound);
        }

        /// <summary>
        /// Maps POST /api/{area}/{method}: checks the session token (unless open), reads the body
        /// and answers the handler's result as JSON, one call at a time over the store.
        /// </summary>
        internal static void Route<TBody>(this WebApplication app, SchoolStore store, string area, string method, Func<Session, TBody, object> handle, bool open = false)
        {
            app.MapPost("/api/" + area + "/" + method, async (HttpContext http) =>
            {
                TBody body = await http.Request.ReadFromJsonAsync<TBody>(Json);
                lock (store)
                {
                    Session session = store.FindSession(http.Request.Headers.Authorization.ToString());
                    if (session == null && !open)
                    {
                        return Results.Unauthorized();
                    }
                    object answer = handle(session, body);
                    return answer == null ? Results.Text("null", "application/json") : Results.Json(answer, Json);
                }
            });
        }
    }

    /// <summary>A started service: the app, its store and the URL it listens on.</summary>
    public sealed record RunningService(WebApplication App, SchoolStore Store, string Url);
}
