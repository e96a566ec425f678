// Stands in for the agency back end: starts the HTTP API that the app's apisettings_prod.json BaseUrl points at.
using IxdeDor.Core.Models;
using Newtonsoft.Json;

namespace Backend;

public static class BackendHost
{
    public const string Prefix = "/api";

    // url: scheme://host:port to listen on (default: BaseUrl's from apisettings_prod.json); routes are under /api/.
    public static WebApplication Start(string url = null, string dataFile = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls(url ?? DefaultUrl());
        builder.Services.AddSingleton(BackendData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "sampledata.json")));
        var app = builder.Build();
        Routes.Map(app);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static BackendData Data(WebApplication app) => app.Services.GetRequiredService<BackendData>();

    public static string DefaultUrl()
    {
        var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "apisettings_prod.json"));
        var baseUrl = new Uri(JsonConvert.DeserializeObject<ApiSettings>(text).BaseUrl);
        return $"{baseUrl.Scheme}://{baseUrl.Host}:{baseUrl.Port}";
    }
}

static class Program
{
    static void Main(string[] args)
    {
        var app = BackendHost.Start(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1));
        Console.WriteLine($"Back end listening on {string.Join(", ", app.Urls)}{BackendHost.Prefix}/ (Ctrl+C to stop)");
        app.WaitForShutdown();
    }
}
