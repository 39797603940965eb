using GradeBookServer;
using System;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// Starts the school's service stand-in once in the test process, on a free loopback port, and
    /// points the app's proxies at it through GRADEBOOK_SERVICE_URL.
    /// </summary>
    internal static class TestService
    {
        private static readonly Lazy<RunningService> Service = new Lazy<RunningService>(() =>
        {
            RunningService service = GradeBookService.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("GRADEBOOK_SERVICE_URL", service.Url + "/");
            return service;
        });

        /// <summary>
        /// The running service; its Store is where a test adds a session or reads the data.
        /// </summary>
        public static RunningService Start()
        {
            return Service.Value;
        }
    }
}
