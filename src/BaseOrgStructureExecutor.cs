/*
 * Shared base of the executors: it turns a loaded OrganizationDTO into the in-memory structure and
 * leaves loading and commands to subclasses. CreateOrgStructure builds the structure with the
 * executor factory, the view builders and the options. FavouriteBuilder then fills in favourites,
 * so callers get the structure with them already attached. The work is synchronous, returns an
 * already completed task and never checks ct.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OrgStructure.Builders;
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure
{
    internal abstract class BaseOrgStructureExecutor : IOrgStructureExecutor
    {
        protected readonly ILogger _logger;
        private readonly Func<IOrgStructureExecutor> _executorFactory;

        protected BaseOrgStructureExecutor(ILogger logger, Func<IOrgStructureExecutor> executorFactory)
        {
            _logger = logger;
            _executorFactory = executorFactory;
        }

        /// <summary>
        /// The structure sends its commands through a fresh executor from the factory.
        /// </summary>
        public Task<Model.IOrgStructure> CreateOrgStructure(OrganizationDTO organization, IEnumerable<IOrganizationViewBuilder> viewBuilders, OrgStructureOptions config, CancellationToken ct)
        {
            var orgStructure = new Model.OrgStructure(organization, _executorFactory, viewBuilders, config);
            // Runs after construction because it needs the built structure as well as the DTO it
            // reads the favourites from.
            new FavouriteBuilder().Build(orgStructure, organization);
            return Task.FromResult<Model.IOrgStructure>(orgStructure);
        }

        public abstract Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct);

        public abstract Task ExecuteCommand<TCommand>(TCommand command, CancellationToken ct)
            where TCommand : CommandApiDto;
    }
}
