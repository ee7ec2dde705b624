using System.Net.Http.Headers;
using System.Text;
 
using Newtonsoft.Json;
 
namespace OrgStructure.Extensions;

internal static class HttpExtensions
{
    /// <summary>
    /// The response is returned undisposed; the caller owns and must dispose it.
    /// </summary>
    internal static async Task<HttpResponseMessage> PostJsonAsync(this HttpClient self, string requestUri, object content)
    {
        var jsonContent = new JsonContent(content);
        return await self.PostAsync(requestUri, jsonContent);
    }

    /// <summary>
    /// Deserialises the whole body as a string; an empty body yields the default of T.
    /// </summary>
    internal static async Task<T> ReadJsonAs<T>(this HttpContent self)
    {
        return JsonConvert.DeserializeObject<T>(await self.ReadAsStringAsync());
    }

    /// <summary>
    /// Throws HttpRequestException on a non-success status and discards any body.
    /// </summary>
    internal static async Task SafePostJsonAsync(this HttpClient self, string requestUri, object content)
    {
        using (var response = await PostJsonAsync(self, requestUri, content))
        {
            response.EnsureSuccessStatusCode();
        }
    }

    internal static async Task<T> SafePostJsonAsync<T>(this HttpClient self, string requestUri, object content)
    {
        using var response = await PostJsonAsync(self, requestUri, content);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadJsonAs<T>();
    }

    /// <summary>
    /// Only the GET honours cancellation; the POST helpers take no token.
    /// </summary>
    internal static async Task<T> SafeGetAsync<T>(this HttpClient self, string requestUri, CancellationToken ct)
    {
        using var response = await self.GetAsync(requestUri, ct);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadJsonAs<T>();
    }
}
 
/// <summary>
/// Serialises with Newtonsoft defaults and sends UTF-8 with an application/json content type.
/// </summary>
internal sealed class JsonContent : StringContent
{
    internal JsonContent(object content)
        : base(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json")
    {
    }
}
