namespace OrgStructure.Contracts.DTO;

/// <summary>
/// Data for one new substitution; the caller chooses its id.
/// </summary>
public record NewSubstitutionDTO
{
    public Guid SubstitutionId { get; init; }
    public Guid PersonId { get; init; }
    public Guid AppointmentId { get; init; }
    public string? Reason { get; init; }
    public string? OrderNumber { get; init; }
    public DateTime From { get; init; }
    public DateTime To { get; init; }
    public Guid? CreatorPersonId { get; init; }
    public Guid BatchId { get; init; }
}
