/*
 * Record for one person's vacation, with optional From/To bounds and a VacationState.
 */
namespace OrgStructure.Contracts.DTO;

public record VacationDTO
{
    public Guid Id { get; init; }
    public DateTime? From { get; init; }
    public DateTime? To { get; init; }
    public Guid PersonId { get; init; }
    public VacationState State { get; init; }
}
