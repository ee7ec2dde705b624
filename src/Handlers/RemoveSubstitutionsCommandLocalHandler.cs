/*
 * Removes every substitution whose id appears in the request and returns a copy of the
 * organization. The remaining substitutions keep their original order.
 */
using OrgStructure.Contracts.Commands.Substitutions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class RemoveSubstitutionsCommandLocalHandler : CommandLocalHandler<RemoveSubstitutionsCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public RemoveSubstitutionsCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(RemoveSubstitutionsCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();
            // The hash set collapses repeated ids and gives quick lookups. Ids not present in the
            // organization are ignored, and an empty request leaves all substitutions in place.
            var removingSubstitutionIds = request.RemoveSubstitutions.Select(x => x.SubstitutionId).ToHashSet();

            var substitutions = org.Substitutions.Where(x => !removingSubstitutionIds.Contains(x.Id)).ToArray();

            return org with
            {
                Substitutions = substitutions,
            };
        }
    }
}
