/*
 * Executor for connected mode. LoadOrganization passes straight to OrganizationClientService over
 * the injected HttpClient. ExecuteCommand maps each supported command type to one service call and
 * then reloads the cache, so a command's effect shows only after a full reload. Commands that
 * carry several org groups are sent one group per call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.Commands.DigitalSignatures;
using OrgStructure.Contracts.Commands.Facsimiles;
using OrgStructure.Contracts.Commands.Favorites;
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.Commands.RelationTypes;
using OrgStructure.Contracts.Commands.Substitutions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure
{
    /// <summary>
    /// Loads and changes the organization through the org structure web service.
    /// </summary>
    internal class RemoteOrgStructureExecutor : BaseOrgStructureExecutor
    {
        private OrganizationClientService _service;
        /// <summary>
        /// The cache creates executors through a factory and the executor reaches the cache through
        /// one too; resolving at call time keeps the two from needing each other at construction.
        /// </summary>
        private Func<OrganizationClientCache> _clientCacheFactory;

        public RemoteOrgStructureExecutor(
            HttpClient httpClient,
            Func<OrganizationClientCache> clientCacheFactory,
            Func<IOrgStructureExecutor> orgStructureExecutorFactory,
            ILogger<RemoteOrgStructureExecutor> logger
        )
            : base(logger, orgStructureExecutorFactory)
        {
            _service = new OrganizationClientService(httpClient);
            _clientCacheFactory = clientCacheFactory;
        }

        /// <summary>
        /// versionTime is passed through as given; the cache's own Load always passes null.
        /// </summary>
        public override Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct)
        {
            return _service.LoadOrganization(versionTime, ct);
        }

        /// <summary>
        /// Sends the command to its service method, then reloads the cache so Current shows the
        /// change.
        /// </summary>
        public override async Task ExecuteCommand<TCommand>(TCommand command, CancellationToken ct)
        {
            // The switch picks by runtime type; the [.. ] spreads copy a command's items into the
            // array its DTO holds. An unlisted command throws NotSupportedException with its
            // RequestName before any call or refresh. Delete takes one org group, while create and
            // edit go through SendEach.
            await (command switch
            {
                CreateSubstitutionsCommandApiDto c => _service.CreateSubstitutions(new NewSubstitutionsDTO { Substitutions = [.. c.NewSubstitutions] }),
                RemoveSubstitutionsCommandApiDto c => _service.RemoveSubstitutions(new RemoveSubstitutionsDTO { Substitutions = [.. c.RemoveSubstitutions] }),
                CreateRelationTypeCommandApiDto c => _service.CreateRelationType(c.RelationType),
                UpdateRelationsCommandApiDto c => _service.UpdateRelations(c.Modification),
                AddFavoriteItemCommandApiDto c => _service.AddFavoriteItem(c.FavoriteItem),
                RemoveFavoriteItemCommandApiDto c => _service.RemoveFavoriteItem(c.FavoriteItem),
                CreateProcurationCommandApiDto c => _service.CreateProcuration(c.NewProcuration),
                DeactivateProcurationCommandApiDto c => _service.DeactivateProcuration(c.DeactivateProcuration),
                ActivateProcurationCommandApiDto c => _service.ActivateProcuration(c.ActivateProcuration),
                AddDigitalSignatureCommandApiDto c => _service.AddDigitalSignature(c.DigitalSignature),
                RemoveDigitalSignatureCommandApiDto c => _service.RemoveDigitalSignature(c.DigitalSignature),
                CreateOrgGroupCommandApiDto c => SendEach(c.OrgGroups, _service.CreateOrgGroup),
                EditOrgGroupCommandApiDto c => SendEach(c.OrgGroups, _service.EditOrgGroup),
                DeleteOrgGroupCommandApiDto c => _service.DeleteOrgGroup(c.OrgGroup),
                SaveFacsimileCommandApiDto c => _service.SaveFacsimile(c.Facsimile),
                RemoveFacsimileCommandApiDto c => _service.RemoveFacsimile(c.Facsimile),
                _ => throw new NotSupportedException(command.RequestName)
            });

            // Reached only if the service call finished without throwing; ct reaches the refresh,
            // and the service calls shown take no token.
            await _clientCacheFactory().Refresh(ct);
        }

        /// <summary>
        /// The service takes one item per call; items go one after another, in order.
        /// </summary>
        private static async Task SendEach<T>(IEnumerable<T> items, Func<T, Task> send)
        {
            // The first failure stops the loop: earlier items stay sent, later ones are never
            // sent, and ExecuteCommand skips its refresh.
            foreach (var item in items)
                await send(item);
        }
    }
}
