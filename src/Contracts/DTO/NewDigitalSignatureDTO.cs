/*
 * Data for adding a signature certificate to PersonId. SerialNumber must be set at initialization;
 * the validity dates, owner and organization may stay null.
 */
using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

public record NewDigitalSignatureDTO
{
    public Guid Id { get; init; }
    public Guid PersonId { get; init; }
    public required string SerialNumber { get; init; }
    public DateTime? ValidFromDate { get; init; }
    public DateTime? ValidToDate { get; init; }
    public DigitalSignatureCertificateOwner? CertificateOwner { get; init; }
    public Guid? OrganizationId { get; init; }
}
