/*
 * Wraps one digital signature record and passes its fields through. It resolves the organization
 * id to an OrgUnit only when Organization is first read, and caches that result.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public class DigitalSignature : IHaveId
{
    internal DigitalSignature(DigitalSignatureDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        _organizationUnit = new(GetOrganizationOrgUnit);
    }

    internal IOrgStructure OrgStructure { get; }

    public Guid Id => _record.Id;
    public string? SerialNumber => _record.SerialNumber;
    public DateTime? ValidFromDate => _record.ValidFromDate;
    public DateTime? ValidToDate => _record.ValidToDate;
    public DigitalSignatureCertificateOwner? CertificateOwner => _record.CertificateOwner;
    public OrgUnit? Organization => _organizationUnit.Value;

    private OrgUnit? GetOrganizationOrgUnit()
    {
        if (!_record.OrganizationId.HasValue)
        {
            return null;
        }

        // The OrgUnits indexer throws KeyNotFoundException if the id is unknown or its record was
        // filtered out. Only a missing id yields null.
        return OrgStructure.OrgUnits[_record.OrganizationId.Value];
    }

    private readonly DigitalSignatureDTO _record;
    private readonly Lazy<OrgUnit?> _organizationUnit;
}
