/*
 * Swaps org groups in the loaded organization for the edited versions in the request, matched by
 * id, and keeps each group in its array position.
 */
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class EditOrgGroupCommandLocalHandler : CommandLocalHandler<EditOrgGroupCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public EditOrgGroupCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(EditOrgGroupCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            // ToDictionary throws if the request holds two groups with the same id. Request groups
            // whose id is not in the organization are ignored, not added.
            var groupById = request.OrgGroups.ToDictionary(x => x.Id);
            
            return org with
            {
                OrgGroups = org.OrgGroups.Select(x =>
                    groupById.GetValueOrDefault(x.Id) ?? x
                ).ToArray()
            };
        }
    }
}
