/*
 * Transfers an organization group with its identity, name, description, deletion flag, group type,
 * its components and the component types that may be offered for it.
 */
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Contracts.OrgGroups;

public sealed class OrgGroupDTO
{
  public Guid Id { get; init; }
  public required string Name { get; init; }
  public string Description { get; init; }
  public bool IsDeleted { get; init; }
  public OrgGroupType Type { get; set; }
  /// <summary>
  /// Both arrays start empty rather than null when the sender leaves them out.
  /// </summary>
  public OrgGroupComponentDTO[] Components { get; init; } = Array.Empty<OrgGroupComponentDTO>();
  public OrgGroupComponentType[] AvailableComponentTypes { get; set; } = Array.Empty<OrgGroupComponentType>();
}
