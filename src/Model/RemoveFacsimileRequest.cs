/*
 * Names a person and the facsimile value, by type and text, to remove.
 */
namespace OrgStructure.Model;

public class RemoveFacsimileRequest
{
    public required Person Person { get; init; }

    public FacsimileValueType ValueType { get; init; }
    public string ValueText { get; init; } = null!;
}
