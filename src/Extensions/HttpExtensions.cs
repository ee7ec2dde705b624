/*
 * Wraps HttpClient calls with Newtonsoft JSON. Request objects are serialised into a UTF-8
 * JsonContent. Responses pass through EnsureSuccess and are then deserialised into the requested
 * type. The Safe variants dispose each response once they have read it.
 */
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Text;
 
using Newtonsoft.Json;
 
namespace OrgStructure.Extensions;

internal static class HttpExtensions
{
    internal static async Task<HttpResponseMessage> PostJsonAsync(this HttpClient self, string requestUri, object content)
    {
        var jsonContent = new JsonContent(content);
        return await self.PostAsync(requestUri, jsonContent);
    }

    /// <summary>
    /// Reads the whole body as a string first, so a JSON "null" body deserialises to default(T).
    /// </summary>
    internal static async Task<T> ReadJsonAs<T>(this HttpContent self)
    {
        return JsonConvert.DeserializeObject<T>(await self.ReadAsStringAsync());
    }

    /// <summary>
    /// Throws OrgStructureHttpRequestException (an HttpRequestException) carrying the body on a
    /// non-success status.
    /// </summary>
    internal static async Task SafePostJsonAsync(this HttpClient self, string requestUri, object content)
    {
        using (var response = await PostJsonAsync(self, requestUri, content))
        {
            await response.EnsureSuccess();
        }
    }

    internal static async Task<T> SafePostJsonAsync<T>(this HttpClient self, string requestUri, object content)
    {
        // Deserialisation completes inside the using scope, so the content is read before the
        // response is disposed.
        using var response = await PostJsonAsync(self, requestUri, content);
        await response.EnsureSuccess();
        return await response.Content.ReadJsonAs<T>();
    }

    internal static async Task<T> SafeGetAsync<T>(this HttpClient self, string requestUri, CancellationToken ct)
    {
        using var response = await self.GetAsync(requestUri, ct);
        await response.EnsureSuccess();
        return await response.Content.ReadJsonAs<T>();
    }

    /// <summary>
    /// An error status throws OrgStructureHttpRequestException carrying the request URI and the body.
    /// </summary>
    private static async Task EnsureSuccess(this HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode) return;
        // Reads the error body here so it travels with the exception. The request URI may be null
        // when the response carries no request message.
        throw new OrgStructureHttpRequestException(
            $"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).",
            response.RequestMessage?.RequestUri?.ToString(), response.StatusCode, await response.Content.ReadAsStringAsync());
    }
}
 
/// <summary>
/// String content whose body is the Newtonsoft serialisation of the given object, sent as
/// application/json.
/// </summary>
internal sealed class JsonContent : StringContent
{
    internal JsonContent(object content)
        : base(JsonConvert.SerializeObject(content), Encoding.UTF8, MediaTypeNames.Application.Json)
    {
    }
}
