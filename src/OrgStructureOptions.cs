/*
 * Holds the settings that OrgStructureOptionBuilder fills through Configure callbacks: the host
 * address, the refresh timeout, relation types, the data file path and the refresh handler, plus a
 * fixed table of display strings for organization unit types.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OrgStructure.Model;

namespace OrgStructure
{
    public class OrgStructureOptions
    {
        internal Uri Host { get; set; }
        /// <summary>
        /// Token sent as the session cookie on the service's requests; none is sent while null.
        /// </summary>
        public Func<Task<string>> AuthorizationTokenSource { get; set; }
        internal IOrganizationRefreshedEventHandler RefreshedEventHandler { get; set; }
        /// <summary>
        /// This one-hour default applies unless SetRefreshTimeout sets another value, which is
        /// never below one minute.
        /// </summary>
        internal TimeSpan CacheRefreshTimeout { get; set; } = TimeSpan.FromHours(1);
        internal Dictionary<Guid, Type> RegisteredRelationsById { get; set; } = new Dictionary<Guid, Type>();
        internal string OrgStructureFilePath { get; set; } = string.Empty;
        /// <summary>
        /// Keys are the OrgUnitType constants; the field cannot be reassigned, and its read-only
        /// interface exposes no way to add entries.
        /// </summary>
        internal readonly IReadOnlyDictionary<string, string> DisplayStringByOrgUnitType =
            new Dictionary<string, string>()
            {
                [OrgUnitType.Division] = "Тип подразделения - отдел",
                [OrgUnitType.Workshop] = "Тип подразделения - цех",
                [OrgUnitType.Administration] = "Тип подразделения - управление",
                [OrgUnitType.Bureau] = "Тип подразделения - бюро",
                [OrgUnitType.Organization] = "Тип подразделения - организация",
                [OrgUnitType.Group] = "Тип подразделения - группа",
                [OrgUnitType.Department] = "Тип подразделения - департамент",
            };

        public OrgStructureOptions() { }
    }
}
