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
        private LocalOrganizationState _state;

        public LocalOrgStructureExecutor(
            ApiRequestExecutor apiRequestExecutor,
            OrgStructureOptions config,
            LocalOrganizationState state,
            Func<OrganizationClientCache> clientCacheFactory,
            Func<IOrgStructureExecutor> orgStructureExecutorFactory,
            ILogger<LocalOrgStructureExecutor> logger
        )
            : base(logger, orgStructureExecutorFactory)
        {
            _apiRequestExecutor = apiRequestExecutor;
            _config = config;
            _clientCacheFactory = clientCacheFactory;
            _state = state;
        }

        internal async Task SetOrganization(OrganizationDTO organization, CancellationToken ct)
        {
            await _clientCacheFactory().Refresh(organization, ct);
        }

        /// <summary>
        /// Reads the JSON file only on first use; afterwards the state's current organization is
        /// returned, so file edits are not picked up. Each call gets its own copy with a new,
        /// strictly increasing VersionTime; the versionTime argument is ignored.
        /// </summary>
        public override async Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct)
        {
            return await _state.Load(ct);
        }

        /// <summary>
        /// The result is cast to OrganizationDTO, so a handler that returns anything else throws
        /// InvalidCastException here. Commands run one at a time.
        /// </summary>
        public override async Task ExecuteCommand<TCommand>(TCommand command, CancellationToken ct)
        {
            var result = await _state.Update(async () => (OrganizationDTO)await _apiRequestExecutor.ExecuteCommand(command, ct), ct);

            // A non-null result becomes the state's current organization, which the next
            // LoadOrganization returns instead of rereading the file, and is published.
            await _clientCacheFactory().Refresh(result, ct);
        }
    }
}
