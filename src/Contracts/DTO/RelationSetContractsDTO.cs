/*
 * Request contracts for relation sets. A key names a set by relation type, fixed side and one
 * entity. Replacement sends the full new member list for a key, and removal names a single
 * relation within a keyed set.
 */
using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

public sealed record RelationSetKeyDTO
{
	public required Guid RelationTypeId { get; init; }
	public required RelationSetSide FixedSide { get; init; }
	public required OrgItemType EntityType { get; init; }
	public required Guid EntityId { get; init; }
}

public sealed record RelationSetMemberDTO
{
	public required OrgItemType EntityType { get; init; }
	public required Guid EntityId { get; init; }
	/// <summary>
	/// Optional; a member may carry no properties.
	/// </summary>
	public string? Properties { get; init; }
}

public sealed record RelationSetReplacementDTO
{
	public required RelationSetKeyDTO Key { get; init; }
	public required RelationSetMemberDTO[] Members { get; init; }
	public bool EndBeforeNextScheduledMember { get; init; }
}

public sealed record RelationSetRemovalDTO
{
	public required RelationSetKeyDTO Key { get; init; }
	public required Guid RelationId { get; init; }
}
