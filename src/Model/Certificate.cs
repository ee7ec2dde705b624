using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

/// <summary>
/// A person's certificate, read as it is in the record.
/// </summary>
public sealed class Certificate
{
    private readonly CertificateDTO _record;

    internal Certificate(CertificateDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
    }

    internal IOrgStructure OrgStructure { get; }

    public string? Number => _record.Number;

    public CertificateType Type => _record.Type;

    public DateTime IssueDate => _record.IssueDate;

    public DateTime? ExpirationDate => _record.ExpirationDate;
}
