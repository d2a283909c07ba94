// Stands in for the Microsoft.AppCenter SDK: no telemetry service is reached; Start records the secret and the services it was given.
namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>The app secret string Start was given (null until started).</summary>
        public static string? AppSecret { get; private set; }

        /// <summary>The services Start was given.</summary>
        public static IReadOnlyList<Type> Services { get; private set; } = [];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>The analytics service, named when AppCenter is started.</summary>
    public static class Analytics;
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>The crash-report service, named when AppCenter is started.</summary>
    public static class Crashes;
}
