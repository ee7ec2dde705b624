using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.Queries;

namespace OrgStructure
{
    internal class LocalOrgStructureExecutor : BaseOrgStructureExecutor
    {
        private ApiRequestExecutor _apiRequestExecutor;
        private OrgStructureOptions _config;
        private Func<OrganizationClientCache> _clientCacheFactory;

        public LocalOrgStructureExecutor(
            ApiRequestExecutor apiRequestExecutor,
            OrgStructureOptions config,
            Func<OrganizationClientCache> clientCacheFactory,
            Func<IOrgStructureExecutor> orgStructureExecutorFactory,
            ILogger<LocalOrgStructureExecutor> logger
        )
            : base(logger, orgStructureExecutorFactory)
        {
            _apiRequestExecutor = apiRequestExecutor;
            _config = config;
            _clientCacheFactory = clientCacheFactory;
        }

        internal async Task SetOrganization(OrganizationDTO organization, CancellationToken ct)
        {
            await _clientCacheFactory().Refresh(organization, ct);
        }

        /// <summary>
        /// Reads the JSON file only while the client cache is empty; afterwards the cached
        /// organization is returned, so file edits are not picked up.
        /// </summary>
        public override async Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct)
        {
            var clientCache = _clientCacheFactory();
            OrganizationDTO organization;
            if (clientCache.Organization == null)
            {
                organization = JsonConvert.DeserializeObject<OrganizationDTO>(
                    await File.ReadAllTextAsync(_config.OrgStructureFilePath, ct)
                );
            }
            else
            {
                organization = clientCache.Organization;
            }

            // VersionTime is overwritten with the local clock on every load, ignoring the
            // versionTime argument, so each call looks like a new version.
            organization.VersionTime = DateTime.Now;

            return organization;
        }

        /// <summary>
        /// The command is cast to CommandApiDto and its result to OrganizationDTO, so commands of
        /// any other type throw InvalidCastException here.
        /// </summary>
        public override async Task ExecuteCommand<TCommand>(TCommand command, CancellationToken ct)
        {
            var result = (OrganizationDTO)await _apiRequestExecutor.ExecuteCommand((CommandApiDto)command, ct);

            // The command result replaces the cached organization, which the next LoadOrganization
            // returns instead of rereading the file.
            await _clientCacheFactory().Refresh(result, ct);
        }
    }
}
