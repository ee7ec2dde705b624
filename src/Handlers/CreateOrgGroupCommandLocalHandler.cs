/*
 * Returns a copy of the loaded organization whose OrgGroups holds the existing groups followed by
 * every group in the request, with no duplicate check.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers;

internal class CreateOrgGroupCommandLocalHandler(IOrgStructureExecutor executor) : CommandLocalHandler<CreateOrgGroupCommandApiDto>
{
    private IOrgStructureExecutor _executor = executor;

    public override async Task<OrganizationDTO> ExecuteAsync(CreateOrgGroupCommandApiDto request, CancellationToken ct)
    {
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);

        var orgNew = org with { };
        // Assigned on the copy so the loaded instance keeps its own array.
        orgNew.OrgGroups = [.. org.OrgGroups, .. request.OrgGroups];

        return orgNew;
    }
}
