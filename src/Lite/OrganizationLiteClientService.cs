/*
 * Fetches partial organization bundles from the remote service's lite API as JSON over HTTP GET.
 * Each public load method packs its arguments into a name/value dictionary and passes them to
 * GetRequest. GetRequest appends them as an encoded query string, sends the request on the one
 * shared HttpClient, and deserializes the body. A null body becomes an empty OrganizationDTO, so
 * callers get empty sections. A failing status throws instead. The client is built once in the
 * constructor with Windows credentials, decompression, and client version and name headers.
 */
namespace OrgStructure.Lite
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using System.Web;
    using Contracts.DTO;
    using Extensions;

    /// <summary>
    /// Обращение к внешнему Orgstructure.Service через http
    /// </summary>
    internal class OrganizationLiteClientService
    {
        /// <summary>
        /// Created once per service and reused for every request. Its base address and default
        /// headers apply to all calls.
        /// </summary>
        private readonly HttpClient _httpClient;

        public OrganizationLiteClientService(string host, string clientApplicationName)
        {
            _httpClient = CreateHttpClient(host, clientApplicationName);
        }

        public async Task<OrganizationDTO> LoadPersonBundleBySid(string sidBase64String, bool includeSecurityGroups)
        {
            // Only this loader returns null instead of an empty bundle, and it does so for a null
            // or empty sid without any request.
            if (string.IsNullOrEmpty(sidBase64String))
            {
                return null;
            }

            var arguments = new Dictionary<string, string>();
            arguments.Add("sid", sidBase64String);
            // bool.ToString yields "True" or "False", and those words are what the query string
            // carries.
            arguments.Add("includeSecurityGroups", includeSecurityGroups.ToString());

            // The ?? fallback covers a body that deserializes to null. An HTTP error never reaches
            // it, because GetRequest throws first.
            return await GetRequest<OrganizationDTO>("PersonBySid", arguments) ?? new OrganizationDTO();
        }

        public async Task<OrganizationDTO> LoadPersonBundleById(Guid id, bool includeSecurityGroups)
        {
            var arguments = new Dictionary<string, string>();
            arguments.Add("id", id.ToString());
            arguments.Add("includeSecurityGroups", includeSecurityGroups.ToString());

            return await GetRequest<OrganizationDTO>("PersonById", arguments) ?? new OrganizationDTO();
        }

        public async Task<OrganizationDTO> LoadPersonsBundle(bool includeFired)
        {
            var arguments = new Dictionary<string, string>();
            arguments.Add("includeFired", includeFired.ToString());

            return await GetRequest<OrganizationDTO>("Persons", arguments) ?? new OrganizationDTO();
        }

        public async Task<OrganizationDTO> LoadSupervisorsBundle(Guid staffPositionId)
        {
            var arguments = new Dictionary<string, string>();
            arguments.Add("staffPositionId", staffPositionId.ToString());

            return await GetRequest<OrganizationDTO>("Supervisors", arguments) ?? new OrganizationDTO();
        }

        public async Task<OrganizationDTO> LoadSubordinatesBundle(Guid staffPositionId)
        {
            var arguments = new Dictionary<string, string>();
            arguments.Add("staffPositionId", staffPositionId.ToString());

            return await GetRequest<OrganizationDTO>("Subordinates", arguments) ?? new OrganizationDTO();
        }

        public async Task<OrganizationDTO> LoadOrganizationBundle()
        {
            return await GetRequest<OrganizationDTO>("Organization") ?? new OrganizationDTO();
        }


        private HttpClient CreateHttpClient(string host, string clientApplicationName)
        {
            var handler = new HttpClientHandler();
            // Sends the current Windows identity's credentials, so the service can authenticate
            // the process user.
            handler.UseDefaultCredentials = true;
            // Accepts gzip- and deflate-compressed responses and unpacks them before
            // deserialization.
            handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

            var httpClient = new HttpClient(handler);
            httpClient.BaseAddress = new Uri(new Uri(host), "lite/api/");
            // ToString(3) keeps major.minor.build of this library's assembly version, e.g. 2.5.1.
            httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientVersion, typeof(OrgStructureOptions).Assembly.GetName().Version.ToString(3));
            httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientApplicationName, clientApplicationName);

            return httpClient;
        }

        /// <summary>
        /// Passes an empty dictionary, so the query-string step is skipped and the bare path is
        /// requested.
        /// </summary>
        private Task<T> GetRequest<T>(string url)
        {
            var queryValues = new Dictionary<string, string>();
            return GetRequest<T>(url, queryValues);
        }

        private async Task<T> GetRequest<T>(string url, Dictionary<string, string> queryValues)
        {
            // Добавление необходимых параметров запроса
            var requestUrl = url;
            if (queryValues.Any())
            {
                // The empty parsed collection encodes its pairs when converted to a string. For
                // example, sid and includeSecurityGroups become
                // "sid=...&includeSecurityGroups=False", and '+' and '/' in a base64 sid are
                // percent-encoded instead of sent raw.
                var queryParams = HttpUtility.ParseQueryString(string.Empty);
                foreach (var queryVal in queryValues)
                {
                    queryParams.Add(queryVal.Key, queryVal.Value);
                }

                requestUrl += $"?{queryParams}";
            }

            // The response is disposed when the block ends, after its content has been read.
            using (var response = await _httpClient.GetAsync(requestUrl))
            {
                // Any non-success status throws HttpRequestException here, so a failed call never
                // yields an empty bundle.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadJsonAs<T>();
            }
        }
    }
}
