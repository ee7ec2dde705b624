/*
 * Read-only model of a staff position. Record fields are exposed directly, while the org unit, the
 * current appointment and the subordination links are resolved lazily from the owning org
 * structure and cached. Subordinate queries are not computed here: they are delegated to the
 * SubordinationCache shared by the staff position collection, with directOnly choosing one level
 * or the whole tree.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Model;

public sealed class StaffPosition : IOrgItem, IHaveId
{
    private readonly StaffPositionDTO _record;
    private readonly Lazy<OrgUnit> _orgUnit;
    private readonly Lazy<Appointment?> _appointment;
    private readonly Lazy<IReadOnlyCollection<SubordinationRelation>> _chiefRelations;
    private readonly Lazy<IReadOnlyCollection<SubordinationRelation>> _subordinateRelations;


    internal StaffPosition(StaffPositionDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        _orgUnit = new Lazy<OrgUnit>(FindOrgUnit);
        _appointment = new Lazy<Appointment?>(FindAppointment);
        _chiefRelations = new Lazy<IReadOnlyCollection<SubordinationRelation>>(CollectChiefRelations);
        _subordinateRelations = new Lazy<IReadOnlyCollection<SubordinationRelation>>(CollectSubordinateRelations);
    }


    public IOrgStructure OrgStructure { get; }
    public OrgItemType OrgItemType => OrgItemType.StaffPosition;
    public Guid Id => _record.Id;
    public string? ExternalId => _record.ExternalId;
    public string PostName => _record.PostName;
    public string? ShortPostName => _record.ShortPostName;
    public string? Category => _record.Category;
    public StaffPositionType Type => _record.Type;

    public OrgUnit OrgUnit => _orgUnit.Value;
    /// <summary>
    /// A chief counts as a manager even when the manager flag is off, so IsChief implies IsManager.
    /// </summary>
    public bool IsManager => _record.IsManager || _record.IsChief;
    public bool IsChief => _record.IsChief;
    public Appointment? Appointment => _appointment.Value;
    public IReadOnlyCollection<string> Responsibilities => _record.Responsibilities;

    /// <summary>
    /// Chief relations are the ones where this position is the dependent; subordinate relations are
    /// the ones where it is the principal.
    /// </summary>
    internal IReadOnlyCollection<SubordinationRelation> ChiefRelations => _chiefRelations.Value;
    internal IReadOnlyCollection<SubordinationRelation> SubordinateRelations => _subordinateRelations.Value;


    public IReadOnlySet<StaffPosition> GetSubordinates(SubordinationType subordinationType = SubordinationType.All)
        => OrgStructure.StaffPositions.SubordinationCache.GetSubordinates(this, subordinationType, directOnly: false);

    public IReadOnlySet<StaffPosition> GetDirectSubordinates(SubordinationType subordinationType = SubordinationType.All)
        => OrgStructure.StaffPositions.SubordinationCache.GetSubordinates(this, subordinationType, directOnly: true);

    public IReadOnlySet<OrgUnit> GetOrgUnitSubordinates(SubordinationType subordinationType = SubordinationType.All)
        => OrgStructure.StaffPositions.SubordinationCache.GetOrgUnitSubordinates(this, subordinationType, directOnly: false);

    public IReadOnlySet<OrgUnit> GetDirectOrgUnitSubordinates(SubordinationType subordinationType = SubordinationType.All)
        => OrgStructure.StaffPositions.SubordinationCache.GetOrgUnitSubordinates(this, subordinationType, directOnly: true);


    public override string ToString()
    {
        // Forces the appointment and org unit lookups; a position with no appointment shows a
        // fixed not-appointed text in place of a name.
        string appointment = Appointment == null ? "не назначен" : Appointment.Person.GetLastNameWithInitials();
        return $"Должность: {PostName} (сотрудник: {appointment}, подразделение: {OrgUnit.Name}) [Id:{Id}]";
    }


    /// <summary>
    /// The Id test runs before OfType, so every relation in the structure resolves its principal
    /// (or its dependent, below), and one that cannot be resolved throws here. Matching is by Id
    /// only, not by item kind.
    /// </summary>
    private IReadOnlyCollection<SubordinationRelation> CollectSubordinateRelations() =>
        OrgStructure.Relations.Where(x => x.Principal.Id == Id)
            .OfType<SubordinationRelation>()
            .ToList();

    private IReadOnlyCollection<SubordinationRelation> CollectChiefRelations() =>
        OrgStructure.Relations.Where(x => x.Dependent.Id == Id)
            .OfType<SubordinationRelation>()
            .ToList();

    private OrgUnit FindOrgUnit() => OrgStructure.OrgUnits[_record.OrgUnitId];

    /// <summary>
    /// The first active appointment to this position, or null if it has none.
    /// </summary>
    private Appointment? FindAppointment()
    {
        // Scans every appointment, so when several are active, the collection's order decides
        // which one is returned.
        return OrgStructure.Appointments
            .FirstOrDefault(x => x.StaffPosition.Id == Id && x.IsActive());
    }
}
