/*
 * Marks an org group as deleted without removing it from the array. Every group whose id matches
 * the request is rebuilt with IsDeleted set to true. All other groups pass through as the same
 * objects.
 */
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class DeleteOrgGroupCommandLocalHandler : CommandLocalHandler<DeleteOrgGroupCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public DeleteOrgGroupCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(DeleteOrgGroupCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            return org with
            {
                OrgGroups = org.OrgGroups.Select(x =>
                    x.Id == request.OrgGroup.Id
                        ? new()
                        {
                            Id = x.Id,
                            Name = x.Name,
                            Description = x.Description,
                            Components = x.Components,
                            IsDeleted = true,
                            Type = x.Type,
                            AvailableComponentTypes = x.AvailableComponentTypes
                        }
                        : x
                ).ToArray()
            };
        }
    }
}
