/*
 * Batch of substitutions to remove in one call; empty by default.
 */
namespace OrgStructure.Contracts.DTO;

public record RemoveSubstitutionsDTO
{
    public RemoveSubstitutionDTO[] Substitutions { get; init; } = [];
}
