namespace OrgStructure.Contracts.DTO;

/// <summary>
/// Data for a new procuration; each person in AccessList is given access to it.
/// </summary>
public record NewProcurationDTO
{
    public Guid Id { get; init; }
    public required string Number { get; init; }
    public string? InternalNumber { get; init; }
    public DateTime IssueDate { get; init; }
    public DateTime? ExpirationDate { get; init; }
    public Guid? ProofFileId { get; init; }
    public Guid GranterOrganizationId { get; init; }
    public Guid? GranterSignatureFileId { get; init; }
    public Guid GranterPersonId { get; init; }
    public Guid ProxyPersonId { get; init; }
    public Guid? DigitalSignatureId { get; init; }
    public ProcurationAuthorityDTO[] Authorities { get; init; } = [];
    public Guid[] AccessList { get; init; } = [];
}
