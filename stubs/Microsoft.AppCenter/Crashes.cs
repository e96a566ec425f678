// Stand-in for Microsoft.AppCenter.Crashes: a tracked error is written to the error log.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) =>
            Console.Error.WriteLine($"[AppCenter] {DateTime.Now:O} tracked error: {exception}");
    }
}
