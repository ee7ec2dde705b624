using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A Signature removal drops the person's signature; a Text removal the facsimile with ValueText.
/// </summary>
public record RemoveFacsimileDTO
{
    public required Guid PersonId { get; init; }
    public FacsimileValueType ValueType { get; init; }
    public string? ValueText { get; init; }
}
