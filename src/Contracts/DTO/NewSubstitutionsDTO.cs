/*
 * Batch of new substitutions sent in one service call; empty by default.
 */
namespace OrgStructure.Contracts.DTO;

public record NewSubstitutionsDTO
{
    public NewSubstitutionDTO[] Substitutions { get; init; } = [];
}
