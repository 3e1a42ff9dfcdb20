// Stands in for the two services the fleet viewer calls by URL, on one local port: the fleet data
// service (FleetData.cs) and the account sign-in service (AccountService.cs).
var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

var app = builder.Build();
string folder = Path.Combine(AppContext.BaseDirectory, "data");
var accounts = new AccountService(folder);
var fleet = new FleetData(folder);

// The data routes answer only a bearer token that the sign-in routes issued.
app.Use(async (context, next) =>
{
    if (context.Request.Path.StartsWithSegments(FleetData.BasePath) && !accounts.IsSignedIn(context.Request.Headers.Authorization))
        context.Response.StatusCode = 401;
    else
        await next();
});
accounts.Map(app);
fleet.Map(app);

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("FleetServer listening on " + string.Join(", ", app.Urls)));
app.Run();
