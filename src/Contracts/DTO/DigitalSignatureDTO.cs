using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A person's signature certificate; OrganizationId names the org unit it was issued for.
/// </summary>
public record DigitalSignatureDTO
{
    public Guid Id { get; init; }
    public string? SerialNumber { get; init; }
    public DateTime? ValidFromDate { get; init; }
    public DateTime? ValidToDate { get; init; }
    public DigitalSignatureCertificateOwner? CertificateOwner { get; init; }
    public Guid? OrganizationId { get; init; }
}
