/*
 * Carries org group DTOs to edit; the passed list is stored directly, and defaults to empty.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.OrgGroups;

namespace OrgStructure.Contracts.Commands.OrgGroups;

internal class EditOrgGroupCommandApiDto(List<OrgGroupDTO> orgGroups) : CommandApiDto
{
    public List<OrgGroupDTO> OrgGroups { get; } = orgGroups;

    public EditOrgGroupCommandApiDto() : this([]) { }
}
