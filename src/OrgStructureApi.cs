/*
 * Static entry point that configures, starts and exposes one shared organization cache. Start must
 * finish before GetOrganization or Refresh, because both read the cache field and fail on null
 * before it is set; calling Start again replaces the cache. The data source is a file when a path
 * is configured, otherwise an HTTP service at the configured host.
 */
using OrgStructure.Extensions;
using OrgStructure.Model;
using OrgStructure.Search;

namespace OrgStructure
{
    public static class OrgStructureApi
    {
        private static OrganizationClientCache _cache;

        /// <summary>
        /// Запускает компонент обработки структуры организаций и сотрудников
        /// </summary>
        public static async Task Start(Action<OrgStructureApiConfig> buildConfig)
        {
            var config = new OrgStructureApiConfig();
            buildConfig?.Invoke(config);

            if (config.SearchViewEnabled)
            {
                // Inserted at index 0 during Start, so the search builder comes first in the list
                // however SetViewBuilders and EnableSearchView were ordered.
                config.ViewBuilders.Insert(0, new SearchOrganizationViewBuilder());
            }

            config.Logger ??= Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;

            _cache = new OrganizationClientCache(CreateOrganizationClientService(config), config);
            await _cache.Start();
        }

        /// <summary>
        /// Возвращает объект обработки структуры организации и положения сотрудников
        /// </summary>
        public static Organization GetOrganization()
        {
            return _cache.Current;
        }

        public static Task Refresh()
        {
            return _cache.Refresh();
        }

        private static IOrganizationClientService CreateOrganizationClientService(OrgStructureApiConfig config)
        {
            // A file path takes precedence: when one is set, the host is ignored even if it was
            // also given.
            if (!config.OrgStructureFilePath.IsNullOrEmpty())
            {
                return new FromFileOrganizationClientService(config.OrgStructureFilePath);
            }

            if (config.Host == null)
            {
                throw new ArgumentNullException(@"Не указан host web сервиса для загрузки структуры организации");
            }

            var httpClient = new HttpClient(new HttpClientHandler
            {
                UseDefaultCredentials = true,
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            })
            {
                // Relative resolution: a host path without a trailing slash loses its last
                // segment, so that slash decides where "api/" is placed.
                BaseAddress = new Uri(new Uri(config.Host), "api/")
            };

            // Sends the assembly version as major.minor.build with every request.
            httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientVersion, typeof(OrgStructureApi).Assembly.GetName().Version.ToString(3));
            return new OrganizationClientService(httpClient);
        }
    }
}
