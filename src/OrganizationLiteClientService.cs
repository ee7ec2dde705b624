/*
 * Wraps one HttpClient, created once per instance, that sends GET requests to the service's lite
 * api path and reads JSON replies into typed results. Each public loader names the Persons
 * resource and optional query values; GetRequest encodes them, checks the status and deserializes
 * the reply.
 */
using System.Collections.Specialized;
using System.Net;
using System.Net.Http.Headers;
using System.Web;
using OrgStructure.Contracts;

namespace OrgStructure;

class OrganizationLiteClientService
{
    private readonly HttpClient _httpClient;

    public OrganizationLiteClientService(string host, string clientAppName)
    {
        _httpClient = CreateHttpClient(host, clientAppName);
    }

    public async Task<OrganizationDTO?> LoadPersonBundleBySid(string sidBase64String)
    {
        // A null or empty SID returns null without sending a request.
        if (string.IsNullOrEmpty(sidBase64String))
            return null;

        var personBundle = await GetRequest<OrganizationDTO>("Persons", new Dictionary<string, string>
        {
            {"sid", sidBase64String},
        });

        return personBundle;
    }

    public async Task<OrganizationDTO?> LoadPersonBundleById(Guid id)
    {
        var personBundle = await GetRequest<OrganizationDTO>("Persons", new Dictionary<string, string>
        {
            {"id", id.ToString()}
        });

        return personBundle;
    }

    public async Task<OrganizationDTO?> LoadPersonsBundle()
    {
        var personBundle = await GetRequest<OrganizationDTO>("Persons");
        return personBundle;
    }

    /// <summary>
    /// The handler sends the process's default credentials and decompresses gzip or deflate
    /// replies; both headers go on every request this client makes.
    /// </summary>
    private HttpClient CreateHttpClient(string host, string clientAppName)
    {
        var httpHandler =
            new HttpClientHandler
            {
                UseDefaultCredentials = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
        
        var httpClient = new HttpClient(httpHandler)
        {
            BaseAddress = new Uri(new Uri(host), "lite/api/"),
        };

        httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientVersion,
            typeof(OrgStructureApi).Assembly.GetName().Version!.ToString(3));
        
#pragma warning disable CA1416
        httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientApplicationName, clientAppName);
#pragma warning restore CA1416

        return httpClient;
    }
    
    private Task<T?> GetRequest<T>(string url) => GetRequest<T>(url, new Dictionary<string, string>());

    private async Task<T?> GetRequest<T>(string url, Dictionary<string, string> queryValues)
    {
        var address = url;
        // An empty dictionary leaves the address as the bare resource name, for example "Persons".
        if (queryValues.Any())
        {
            // ParseQueryString("") yields an empty collection whose ToString URL-encodes the
            // values, so '+', '/' and '=' in a Base64 SID are percent-encoded rather than read as
            // a space or a separator.
            NameValueCollection query = HttpUtility.ParseQueryString("");
            foreach (var queryValue in queryValues)
            {
                query.Add(queryValue.Key, queryValue.Value); 
            }
            address += $"?{query}";
        }

        using var response = await _httpClient.GetAsync(address);
        // Any non-success status throws HttpRequestException, so an error body is never
        // deserialized as data.
        response.EnsureSuccessStatusCode();
        var result = await response.Content.ReadJsonAs<T>();
        return result;
    }
}
