/*
 * Carries one org group DTO to delete; without arguments it holds a DTO whose Name is an empty
 * string.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.OrgGroups;

namespace OrgStructure.Contracts.Commands.OrgGroups;

internal class DeleteOrgGroupCommandApiDto(OrgGroupDTO orgGroup) : CommandApiDto
{
    public OrgGroupDTO OrgGroup { get; } = orgGroup;

    public DeleteOrgGroupCommandApiDto() : this(new OrgGroupDTO { Name = string.Empty }) { }
}
