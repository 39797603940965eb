using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace Dralevik.GradeBook.ServiceAccess
{
    /// <summary>
    /// Posts a proxy call as JSON to POST {service root}api/{Area}/{Method}, where Area is the
    /// proxy's class name less "ServiceProxy" and Method the calling method's name.
    /// </summary>
    public abstract class ServiceProxyBase
    {
        private const string DefaultServiceUrl = "http://127.0.0.1:5080/";
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Sends body with the session token in Authorization and returns the answer read as T.
        /// A 401 becomes CustomServiceException; any other failure an HttpRequestException.
        /// </summary>
        protected async Task<T> PostAsync<T>(object body, [CallerMemberName] string method = null)
        {
            // The answer always comes back later on the caller's thread, as over a real network,
            // never inside the caller (a loopback answer could otherwise complete at once).
            await Task.Yield();
            string root = Environment.GetEnvironmentVariable("GRADEBOOK_SERVICE_URL");
            if (string.IsNullOrEmpty(root))
            {
                root = DefaultServiceUrl;
            }
            string area = GetType().Name.Replace("ServiceProxy", "");
            var request = new HttpRequestMessage(HttpMethod.Post, root.TrimEnd('/') + "/api/" + area + "/" + method);
            request.Headers.TryAddWithoutValidation("Authorization", SharedConstants.AccessToken ?? "");
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await Client.SendAsync(request))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new CustomServiceException("Your session has expired. Please log in again.");
                }
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
