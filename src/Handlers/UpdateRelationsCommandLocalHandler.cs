/*
 * Applies a relation modification to the locally loaded organization and returns a new
 * organization object with the resulting relation list.
 */
using OrgStructure.Contracts.Commands.RelationTypes;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class UpdateRelationsCommandLocalHandler: CommandLocalHandler<UpdateRelationsCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public UpdateRelationsCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }

        public async override Task<OrganizationDTO> ExecuteAsync(UpdateRelationsCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            // Removal by Id runs before additions are appended, so a relation listed both for
            // removal and in RelationsToAdd ends up present.
            var relationsWithoutRemoved = org.Relations.Where(x => !request.Modification.RelationsIdsToRemove.Contains(x.Id)).ToList();

            return org with
            {
               Relations = [.. relationsWithoutRemoved, .. request.Modification.RelationsToAdd]
            };
        }
    }
}
