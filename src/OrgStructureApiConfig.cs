/*
 * Fluent settings object filled inside the callback passed to OrgStructureApi.Start, which creates
 * it; outside code cannot, since the constructor is internal. Each public method sets one value
 * and returns the same instance for chaining. Setters that share a field, such as the four Connect
 * methods, overwrite each other, so the last call wins.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Model;

namespace OrgStructure
{
    public class OrgStructureApiConfig
    {
        internal String Host { get; set; }

        internal Boolean SearchViewEnabled { get; set; }

        internal TimeSpan CacheRefreshTimeout { get; set; }

        internal List<IOrganizationViewBuilder> ViewBuilders { get; set; }

        internal IOrganizationRefreshedEventHandler RefreshedEventHandler { get; set; }

        internal Dictionary<Guid, Type> RegisteredRelationsById { get; set; }

        internal ILogger Logger { get; set; }

        internal String OrgStructureFilePath { get; set; }

        /// <summary>
        /// Справочник, сопоставляющий типы структур предприятия и их представление на языке объекта "О структуре предприятия"
        /// </summary>
        internal readonly IReadOnlyDictionary<String, String> DisplayStringByOrgUnitType = new Dictionary<String, String>
        {
            {OrgUnitType.Division, @"Тип подразделения - отдел"},
            {OrgUnitType.Workshop, @"Тип подразделения - цех"},
            {OrgUnitType.Administration, @"Тип подразделения - управление"},
            {OrgUnitType.Bureau, @"Тип подразделения - бюро"},
            {OrgUnitType.Organization, @"Тип подразделения - организация"},
            {OrgUnitType.Group, @"Тип подразделения - группа"},
            {OrgUnitType.Department, @"Тип подразделения - департамент"}
        };

        internal OrgStructureApiConfig()
        {
            // Defaults: a one-hour refresh timeout and empty builder and relation collections.
            CacheRefreshTimeout = TimeSpan.FromHours(1);
            ViewBuilders = new List<IOrganizationViewBuilder>();
            RegisteredRelationsById = new Dictionary<Guid, Type>();
        }

        public OrgStructureApiConfig ConnectToHost(String hostUrl)
        {
            Host = hostUrl;
            return this;
        }

        public OrgStructureApiConfig ConnectToProductionServer()
        {
            Host = @"http://orgstructure2.corp.example/";
            return this;
        }

        public OrgStructureApiConfig ConnectToLocalhost(Int32 port)
        {
            // Builds a local-machine http address from the port; the port is not range-checked.
            Host = $"http://localhost:{port}/";
            return this;
        }

        public OrgStructureApiConfig ConnectToTestServer()
        {
            Host = @"http://orgstructure.test.example/";
            return this;
        }

        public OrgStructureApiConfig SetRefreshTimeout(TimeSpan timeout)
        {
            // Values under one minute are raised to one minute: 30 seconds becomes 60, while 90
            // seconds is kept. Negative spans are raised the same way.
            if (timeout.TotalSeconds < 60)
            {
                timeout = TimeSpan.FromMinutes(1);
            }

            CacheRefreshTimeout = timeout;
            return this;
        }

        public OrgStructureApiConfig EnableSearchView()
        {
            SearchViewEnabled = true;
            return this;
        }

        public OrgStructureApiConfig SetViewBuilders(IEnumerable<IOrganizationViewBuilder> builders)
        {
            // Copies the sequence into a new list, replacing rather than adding to earlier
            // builders; a null argument throws from the List constructor.
            ViewBuilders = new List<IOrganizationViewBuilder>(builders);
            return this;
        }

        public OrgStructureApiConfig SetLogger(ILogger logger)
        {
            Logger = logger;
            return this;
        }

        public OrgStructureApiConfig SetViewBuilders(params IOrganizationViewBuilder[] builders)
        {
            ViewBuilders = new List<IOrganizationViewBuilder>(builders);
            return this;
        }

        public OrgStructureApiConfig LoadFromFile(String filePath)
        {
            OrgStructureFilePath = filePath;
            return this;
        }

        public OrgStructureApiConfig RegisterRelation<TRelation>(Guid relationTypeId) where TRelation : Relation
        {
            // Dictionary.Add throws ArgumentException when the same relationTypeId is registered
            // twice; the constraint limits TRelation to Relation subtypes.
            RegisteredRelationsById.Add(relationTypeId, typeof(TRelation));
            return this;
        }

        public OrgStructureApiConfig OnOrganizationRefreshed(IOrganizationRefreshedEventHandler refreshedEventHandler)
        {
            // Only one handler is kept; a second call replaces the first.
            RefreshedEventHandler = refreshedEventHandler;
            return this;
        }
    }
}
