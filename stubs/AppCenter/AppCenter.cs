// Stand-in for Microsoft.AppCenter (AppCenter.Start), Microsoft.AppCenter.Crashes (TrackError) and
// Microsoft.AppCenter.Analytics: nothing is sent anywhere; tracked errors are written to standard error.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts the reporting services.
    /// </summary>
    public static class AppCenter
    {
        /// <summary>
        /// The services started, by type.
        /// </summary>
        public static IReadOnlyList<Type> StartedServices { get; private set; } = Array.Empty<Type>();

        public static void Start(string appSecret, params Type[] services) => StartedServices = services;
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// The crash reporting service.
    /// </summary>
    public static class Crashes
    {
        /// <summary>
        /// Reports a handled error with its properties: written to standard error.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("AppCenter error: " + exception);
            foreach (var property in properties ?? new Dictionary<string, string>())
            {
                Console.Error.WriteLine("  " + property.Key + ": " + property.Value);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// The analytics service (started only; no event is tracked).
    /// </summary>
    public static class Analytics
    {
    }
}
