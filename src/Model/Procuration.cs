/*
 * Wraps one procuration record as a read-only model. Scalar properties read straight from the
 * record. The signature, granter organization, granter, proxy and authority list are looked up
 * through the owning org structure's collections on first access and then cached. Activate and
 * Deactivate do not change this object's data: they only send a command through the structure's
 * executor, so the loaded values stay as they were.
 */
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Model;

public class Procuration : IOrgItem, IHaveId
{
    private readonly ProcurationDTO _record;
    /// <summary>
    /// Each Lazy uses the default thread-safe mode, so its lookup runs once; if that lookup throws,
    /// every later read rethrows the same exception.
    /// </summary>
    private readonly Lazy<DigitalSignature?> _digitalSignature;
    private readonly Lazy<OrgUnit> _granterOrganization;
    private readonly Lazy<Person> _granter;
    private readonly Lazy<Person> _proxy;
    private readonly Lazy<IReadOnlyList<ProcurationAuthority>> _authorities;


    internal Procuration(ProcurationDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        _digitalSignature = new Lazy<DigitalSignature?>(FindDigitalSignature);
        _granterOrganization = new Lazy<OrgUnit>(FindGranterOrganization);
        _granter = new Lazy<Person>(FindGranter);
        _proxy = new Lazy<Person>(FindProxy);
        _authorities = new Lazy<IReadOnlyList<ProcurationAuthority>>(CollectAuthorities);
    }


    public IOrgStructure OrgStructure { get; }
    public Guid Id => _record.Id;
    public OrgItemType OrgItemType => OrgItemType.Procuration;
    public string Number => _record.Number;
    public string InternalNumber => _record.InternalNumber;
    public DateTime IssueDate => _record.IssueDate;
    public DateTime? ExpirationDate => _record.ExpirationDate;
    public DateTime? RevocationDate => _record.RevocationDate;
    public DateTime? DeactivationTime => _record.DeactivationTime;
    public Guid? ProofFileId => _record.ProofFileId;
    public Guid? GranterSignatureFileId => _record.GranterSignatureFileId;
    public DigitalSignature? DigitalSignature => _digitalSignature.Value;
    public OrgUnit GranterOrganization => _granterOrganization.Value;
    public Person Granter => _granter.Value;
    public Person Proxy => _proxy.Value;
    public IReadOnlyList<ProcurationAuthority> Authorities => _authorities.Value;


    public async Task Activate(CancellationToken ct = default)
    {
        IOrgStructureExecutor executor = OrgStructure.GetExecutorFactory();
        var activateProcuration = new ActivateProcurationCommandApiDto(new ActivateProcurationDTO { ProcurationId = Id });
        await executor.ExecuteCommand(activateProcuration, ct);
    }
    

    public async Task Deactivate(DateTime? deactivationTime = null, CancellationToken ct = default)
    {
        IOrgStructureExecutor executor = OrgStructure.GetExecutorFactory();
        // With no time given, the local current time at the moment of the call is sent, not UTC.
        var deactivateProcuration = new DeactivateProcurationCommandApiDto(new DeactivateProcurationDTO { ProcurationId = Id, DeactivationTime = deactivationTime ?? DateTime.Now });
        await executor.ExecuteCommand(deactivateProcuration, ct);
    }


    /// <summary>
    /// Reading Granter and Proxy here forces both person lookups; the issue date is written as
    /// day.month.four-digit year.
    /// </summary>
    public override string ToString() => $"{Number} от {IssueDate:dd.MM.yyyy} г. ({Granter.GetLastNameWithInitials()}->{Proxy.GetLastNameWithInitials()})";


    private DigitalSignature? FindDigitalSignature()
    {
        // A record without a signature id yields null without any lookup.
        if (_record.DigitalSignatureId.HasValue)
        {
            return OrgStructure.DigitalSignatures[_record.DigitalSignatureId!.Value];
        }

        return null;
    }

    private OrgUnit FindGranterOrganization() => OrgStructure.OrgUnits[_record.GranterOrganizationId];

    private Person FindGranter() => OrgStructure.People[_record.GranterPersonId];

    private Person FindProxy() => OrgStructure.People[_record.ProxyPersonId];

    /// <summary>
    /// Copies each record entry into a new ProcurationAuthority; because the Lazy runs this once,
    /// every read returns the same list instance.
    /// </summary>
    private IReadOnlyList<ProcurationAuthority> CollectAuthorities() =>
        _record.Authorities.Select(x => new ProcurationAuthority { Code = x.Code, Description = x.Description })
            .ToList();
}
