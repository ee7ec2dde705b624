/*
 * Certificate record; a null ExpirationDate means no expiry date is recorded.
 */
using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

public record CertificateDTO
{
    public string? Number { get; init; }
    public CertificateType Type { get; init; }
    public DateTime IssueDate { get; init; }
    public DateTime? ExpirationDate { get; init; }
}
