using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

/// <summary>
/// Only a Text facsimile may carry ValueText.
/// </summary>
public record SaveFacsimileDTO
{
    public Guid PersonId { get; init; }
    public FacsimileValueType ValueType { get; init; }
    public string? ValueText { get; init; }
    public required byte[] Value { get; init; }
    public double Width { get; init; }
    public double Height { get; init; }
    public double Baseline { get; init; }
}
