/*
 * Small HttpClient helpers that send objects as JSON bodies and read responses back with
 * Newtonsoft.Json. The Safe variants dispose the response and throw HttpRequestException on a
 * non-success status before any body is read.
 */
using Newtonsoft.Json;

namespace OrgStructure
{
    internal static class HttpExtensions
    {
        /// <summary>
        /// Returns the response undisposed and unchecked; the caller owns it and must dispose it.
        /// </summary>
        internal static async Task<HttpResponseMessage> PostJsonAsync(this HttpClient self, string requestUri, object content)
        {
            var jsonContent = new JsonContent(content);
            return await self.PostAsync(requestUri, jsonContent);
        }

        internal static async Task<T> ReadJsonAs<T>(this HttpContent self)
        {
            return JsonConvert.DeserializeObject<T>(await self.ReadAsStringAsync());
        }

        internal static async Task SafePostJsonAsync(this HttpClient self, string requestUri, object content)
        {
            using var response = await self.PostJsonAsync(requestUri, content);
            response.EnsureSuccessStatusCode();
        }

        internal static async Task<T> SafePostJsonAsync<T>(this HttpClient self, string requestUri, object content)
        {
            using var response = await self.PostJsonAsync(requestUri, content);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadJsonAs<T>();
        }

        /// <summary>
        /// Only this helper takes a cancellation token; the POST helpers have no way to be
        /// cancelled.
        /// </summary>
        internal static async Task<T> SafeGetAsync<T>(this HttpClient self, string requestUri, CancellationToken ct)
        {
            using var response = await self.GetAsync(requestUri, ct);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadJsonAs<T>();
        }
    }
}
