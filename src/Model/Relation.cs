/*
 * Models a typed link between two org items. The relation type, principal and dependent are
 * resolved on first access: each side is dispatched on its stored item kind to the matching
 * collection of the org structure.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public class Relation : IHaveId
{
    /// <summary>
    /// Protected, so derived relation kinds can read the raw record.
    /// </summary>
    protected readonly RelationDTO _record;
    private readonly Lazy<RelationType> _relationType;
    private readonly Lazy<IOrgItem?> _principal;
    private readonly Lazy<IOrgItem?> _dependent;


    public Relation(RelationDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        _relationType = new Lazy<RelationType>(FindRelationType);
        _principal = new Lazy<IOrgItem?>(FindPrincipal);
        _dependent = new Lazy<IOrgItem?>(FindDependent);
    }


    public IOrgStructure OrgStructure { get; }
    public Guid Id => _record.Id;
    public RelationType Type => _relationType.Value;
    public IOrgItem Principal => _principal.Value!;
    public IOrgItem Dependent => _dependent.Value!;


    private RelationType FindRelationType() => OrgStructure.RelationTypes[_record.TypeId];

    /// <summary>
    /// Each side uses its own kind, so the principal and dependent may come from different
    /// collections, for example a person principal with a staff position dependent.
    /// </summary>
    private IOrgItem? FindPrincipal() => GetOrgItem(_record.PrincipalId, _record.PrincipalType);
    private IOrgItem? FindDependent() => GetOrgItem(_record.DependentId, _record.DependentType);


    /// <summary>
    /// An item kind outside the six handled cases throws ArgumentOutOfRangeException on the first
    /// read of Principal or Dependent, and the Lazy rethrows it on every later read.
    /// </summary>
    private IOrgItem GetOrgItem(Guid id, OrgItemType type)
    {
        return type switch
        {
            OrgItemType.OrgUnit => OrgStructure.OrgUnits[id],
            OrgItemType.Person => OrgStructure.People[id],
            OrgItemType.StaffPosition => OrgStructure.StaffPositions[id],
            OrgItemType.Appointment => OrgStructure.Appointments[id],
            OrgItemType.Procuration => OrgStructure.Procurations[id],
            OrgItemType.OrgGroup => OrgStructure.OrgGroups[id],
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };
    }
}
