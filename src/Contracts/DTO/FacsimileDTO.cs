using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A signature image (Value) or a text (ValueText), with its size and baseline.
/// </summary>
public record FacsimileDTO
{
    public FacsimileValueType ValueType { get; init; }
    public string? ValueText { get; init; }
    public byte[]? Value { get; init; }
    public double Width { get; init; }
    public double Height { get; init; }
    public double Baseline { get; init; }
}
