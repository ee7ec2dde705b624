/*
 * Carries one component of an organization group: its component type and its query text.
 */
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Contracts.OrgGroups;

public sealed class OrgGroupComponentDTO
{
  public OrgGroupComponentType Type { get; init; }
  public required string Query { get; init; }
}
