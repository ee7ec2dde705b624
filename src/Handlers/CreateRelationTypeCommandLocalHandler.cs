/*
 * Returns a copy of the loaded organization with the request's relation type appended to
 * RelationTypes, without checking for an existing equal type.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.Commands.RelationTypes;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers;

internal class CreateRelationTypeCommandLocalHandler(IOrgStructureExecutor executor) : CommandLocalHandler<CreateRelationTypeCommandApiDto>
{
    private IOrgStructureExecutor _executor = executor;

    public override async Task<OrganizationDTO> ExecuteAsync(CreateRelationTypeCommandApiDto request, CancellationToken ct)
    {
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);

        var orgNew = org with { };
        // Assigned on the copy, so the loaded instance keeps its original array.
        orgNew.RelationTypes = [.. org.RelationTypes, request.RelationType];

        return orgNew;
    }
}
