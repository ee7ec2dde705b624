namespace OrgStructure.Lite
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Contracts.DTO;
    using Model;
    using Model.Extensions;

    /// <summary>
    /// Read-only client for the lite endpoints; every method loads a partial bundle and builds an
    /// IOrgStructure from it before answering.
    /// </summary>
    public class OrgStructureLiteApi
    {
        /// <summary>
        /// The default constructor uses the Production entry; a HostName missing from this map
        /// throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<HostName, string> Hosts = new[]
        {
            new {Name = HostName.Production, Uri = "http://orgstructure2.intranet.example/"},
            new {Name = HostName.Test, Uri = "http://orgstructure.test.example/"}
        }.ToDictionary(x => x.Name, x => x.Uri);

        private readonly OrganizationLiteClientService _organizationLiteClientService;

        public OrgStructureLiteApi() : this(Hosts[HostName.Production])
        {
        }

        public OrgStructureLiteApi(HostName hostName) : this(Hosts[hostName])
        {
        }

        public OrgStructureLiteApi(string host)
        {
            if (host == null)
            {
                throw new ArgumentNullException(nameof(host), "Не указан host web сервиса");
            }

            // The entry assembly can be null, for example under some test hosts, in which case the
            // application name header is sent as null.
            string clientApplicationName =
                Assembly.GetEntryAssembly()?.GetName().Name;

            _organizationLiteClientService = new OrganizationLiteClientService(host, clientApplicationName);
        }

        public async Task<IOrgStructure> GetOrganization()
        {
            OrganizationDTO organizationDTO = await _organizationLiteClientService.LoadOrganizationBundle();
            return Create(organizationDTO);
        }

        /// <summary>
        /// The bundle becomes the program's model with no executor, so it is read-only.
        /// </summary>
        private static IOrgStructure Create(OrganizationDTO organizationDTO)
        {
            return new Model.OrgStructure(organizationDTO, null, Array.Empty<IOrganizationViewBuilder>(), new OrgStructureOptions());
        }

        public async Task<Person> GetPersonById(Guid? id, bool includeSecurityGroups = false)
        {
            if (id == null)
            {
                return null;
            }

            OrganizationDTO organizationDTO = await _organizationLiteClientService.LoadPersonBundleById(id.Value, includeSecurityGroups);

            IOrgStructure organization = Create(organizationDTO);

            // The bundle can contain other people, such as colleagues, so the requested person is
            // picked out by Id; null if the service did not return them.
            return organization.People.FirstOrDefault(x => x.Id == id);
        }

        public async Task<Person> GetPersonBySid(byte[] sid, bool includeSecurityGroups = false)
        {
            if (sid == null || sid.Length == 0)
            {
                return null;
            }

            string sidBase64String = Convert.ToBase64String(sid);

            OrganizationDTO organizationBundle = await _organizationLiteClientService.LoadPersonBundleBySid(sidBase64String, includeSecurityGroups);
            IOrgStructure organization = Create(organizationBundle);
            // Matches on the re-encoded base64 SID, because the bundle may hold several people and
            // some may have no SID.
            return organization.People.FirstOrDefault(x => x.DomainSid?.Value != null && Convert.ToBase64String(x.DomainSid.Value) == sidBase64String);
        }

        public async Task<List<Person>> GetPersons(bool includeFired = false)
        {
            OrganizationDTO organizationBundle = await _organizationLiteClientService.LoadPersonsBundle(includeFired);
            IOrgStructure organization = Create(organizationBundle);
            return organization.People.ToList();
        }

        /// <summary>
        /// Возвращает подчиненные должности для <see cref="StaffPosition"/>, в том числе для вакантных должностей. <br />
        /// Если subordinationType == <see cref="SubordinationType.Manual" />, то будут выбраны только указанные в русководимости должности <br />
        /// Если subordinationType == <see cref="SubordinationType.Calculated" />, то будут выбраны должности, у которых задано руководителем <br />
        /// Если subordinationType == <see cref="SubordinationType.All" />, то будут выбраны все подчиненные должности
        /// </summary>
        public async Task<IReadOnlyCollection<StaffPosition>> GetSubordinatesByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType = SubordinationType.All)
        {
            return await GetSubordinatesByStaffPositionId(staffPositionId, subordinationType, false);
        }

        /// <summary>
        /// Возвращает подчиненные должности для <see cref="StaffPosition"/>, в том числе для вакантных должностей.  <br />
        /// Если subordinationType == <see cref="SubordinationType.Manual" />, то будут выбраны только указанные в руководимости должности <br />
        /// Если subordinationType == <see cref="SubordinationType.Calculated" />, то будут выбраны должности, у которых задано руководителем <br />
        /// Если subordinationType == <see cref="SubordinationType.All" />, то будут выбраны все подчиненные должности
        /// </summary>
        public async Task<IReadOnlyCollection<StaffPosition>> GetDirectSubordinatesByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType = SubordinationType.All)
        {
            return await GetSubordinatesByStaffPositionId(staffPositionId, subordinationType, true);
        }

        /// <summary>
        /// The bundle holds only the part of the structure around this position; if the position
        /// itself is not in it, the result is empty.
        /// </summary>
        private async Task<IReadOnlyCollection<StaffPosition>> GetSubordinatesByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType, bool directOnly)
        {
            OrganizationDTO organizationBundle = await _organizationLiteClientService.LoadSubordinatesBundle(staffPositionId);
            IOrgStructure organization = Create(organizationBundle);
            StaffPosition staffPosition = organization.StaffPositions.FindStaffPosition(staffPositionId);
            if (staffPosition == null)
                return Array.Empty<StaffPosition>();
            // Vacant positions, those without an Appointment, are dropped here, despite what the
            // summaries above say.
            return new List<StaffPosition>(
                    (directOnly
                        ? staffPosition.GetDirectSubordinates(subordinationType)
                        : staffPosition.GetSubordinates(subordinationType))
                    .Where(x => x.Appointment != null))
                .AsReadOnly();
        }

        /// <summary>
        /// Возвращает вышестоящие должности для <see cref="StaffPosition"/>, в том числе для вакантных должностей. <br />
        /// Если subordinationType == <see cref="SubordinationType.Manual" />, то будут выбраны только указанные в русководимости должности <br />
        /// Если subordinationType == <see cref="SubordinationType.Calculated" />, то будут выбраны должности, у которых задано руководителем <br />
        /// Если subordinationType == <see cref="SubordinationType.All" />, то будут выбраны все подчиненные должности
        /// </summary>
        public async Task<IReadOnlyCollection<StaffPosition>> GetSupervisorsByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType = SubordinationType.All)
        {
            return await GetSupervisorsByStaffPositionId(staffPositionId, subordinationType, false);
        }

        /// <summary>
        /// Возвращает вышестоящие должности для <see cref="StaffPosition"/>, в том числе для вакантных должностей. <br />
        /// Если subordinationType == <see cref="SubordinationType.Manual" />, то будут выбраны только указанные в русководимости должности <br />
        /// Если subordinationType == <see cref="SubordinationType.Calculated" />, то будут выбраны должности, у которых задано руководителем <br />
        /// Если subordinationType == <see cref="SubordinationType.All" />, то будут выбраны все подчиненные должности
        /// </summary>
        public async Task<IReadOnlyCollection<StaffPosition>> GetDirectSupervisorsByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType = SubordinationType.All)
        {
            return await GetSupervisorsByStaffPositionId(staffPositionId, subordinationType, true);
        }

        /// <summary>
        /// Mirrors the subordinate lookup: load a partial bundle, find the position (none: empty),
        /// walk upwards, and keep only positions with an appointment.
        /// </summary>
        private async Task<IReadOnlyCollection<StaffPosition>> GetSupervisorsByStaffPositionId(Guid staffPositionId,
            SubordinationType subordinationType, bool directOnly)
        {
            var organizationBundle = await _organizationLiteClientService.LoadSupervisorsBundle(staffPositionId);
            IOrgStructure organization = Create(organizationBundle);
            StaffPosition staffPosition = organization.StaffPositions.FindStaffPosition(staffPositionId);
            if (staffPosition == null)
                return Array.Empty<StaffPosition>();
            return new List<StaffPosition>(
                    (directOnly
                        ? staffPosition.GetDirectSupervisors(subordinationType)
                        : staffPosition.GetSupervisors(subordinationType))
                    .Where(x => x.Appointment != null))
                .AsReadOnly();
        }

        /// <summary>
        /// Keys into the Hosts map; adding a value needs a matching entry there.
        /// </summary>
        public enum HostName
        {
            Test = 0,
            Production = 1
        }
    }
}
