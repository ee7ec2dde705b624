/*
 * Holds one authority code with its description, copied from a procuration record.
 */
namespace OrgStructure.Model;

public class ProcurationAuthority
{
    public required string Code { get; init; }
    public required string Description { get; init; }
}
