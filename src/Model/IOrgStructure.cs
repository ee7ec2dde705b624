/*
 * Read-only view of a loaded organization: a typed collection for each entity kind, the work
 * calendar, three timestamps, the options, and named views. Each view is held as an
 * AsyncLazy<object> under its string key. RefreshTime and GetExecutorFactory have internal
 * setters, so only this assembly can change them after the object is built.
 */
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Model;

public interface IOrgStructure
{
    public AppointmentCollection Appointments { get; }

    public DigitalSignatureCollection DigitalSignatures { get; }

    public EmployeeContractCollection EmployeeContracts { get; }

    public OrgGroupCollection OrgGroups { get; }

    public OrgUnitCollection OrgUnits { get; }

    public PersonCollection People { get; }

    public ProcurationCollection Procurations { get; }

    public RelationTypeCollection RelationTypes { get; }

    public StaffPositionCollection StaffPositions { get; }

    public VacationCollection Vacations { get; }

    public WorkCalendar WorkCalendar { get; }

    public SubstitutionCollection Substitutions { get; }

    public RelationCollection Relations { get; }

    public DateTime RefreshTime { get; internal set; }

    public DateTime InitializationTime { get; }

    public DateTime VersionTime { get; }

    public Func<IOrgStructureExecutor> GetExecutorFactory { get; internal set; }

    public IReadOnlyDictionary<string, AsyncLazy<object>> Views { get; }

    public OrgStructureOptions Config { get; }
}
