namespace OrgStructure.Contracts.DTO;

/// <summary>
/// An employment contract of one person; appointments point to it by EmployeeContractId.
/// </summary>
public record EmployeeContractDTO
{
    public Guid Id { get; init; }
    public string? ExternalId { get; init; }
    public string? Number { get; init; }
    public DateTime Date { get; init; }
    public DateTime? EndDate { get; init; }
    public Guid PersonId { get; init; }
    public bool? IsEdmsAccepted { get; init; }
}
