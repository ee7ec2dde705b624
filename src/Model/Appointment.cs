/*
 * Model object over an AppointmentDTO. Plain fields read straight from the record, while Person,
 * StaffPosition and EmployeeContract are looked up by id in the owning IOrgStructure on first
 * access and then kept. Because the lookup waits for first access, the referenced items only need
 * to exist in the structure by the time they are read.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

/// <summary>
/// A person on a staff position; the person, position and contract are resolved lazily.
/// </summary>
public sealed class Appointment : IOrgItem, IHaveId
{
    private readonly AppointmentDTO _record;
    private readonly Lazy<Person> _person;
    private readonly Lazy<StaffPosition> _staffPosition;
    private readonly Lazy<EmployeeContract?> _employeeContract;


    internal Appointment(AppointmentDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        // Lazy<T> made this way runs each lookup at most once, even when several threads read the
        // property together.
        _person = new Lazy<Person>(FindPerson);
        _staffPosition = new Lazy<StaffPosition>(FindStaffPosition);
        _employeeContract = new Lazy<EmployeeContract?>(FindEmployeeContract);
    }


    public IOrgStructure OrgStructure { get; }
    public OrgItemType OrgItemType => OrgItemType.Appointment;
    public Guid Id => _record.Id;
    public string? ExternalId => _record.ExternalId;
    public DateTime From => _record.From;
    public DateTime? To => _record.To;
    public string? TabelNumber => _record.TabelNumber;
    public AppointmentType Type => _record.Type;
    public bool IsLongHours => _record.IsLongHours;

    public Person Person => _person.Value;
    public StaffPosition StaffPosition => _staffPosition.Value;
    public EmployeeContract? EmployeeContract => _employeeContract.Value;


    private Person FindPerson() => OrgStructure.People[_record.PersonId];

    private StaffPosition FindStaffPosition() => OrgStructure.StaffPositions[_record.StaffPositionId];

    /// <summary>
    /// The contract id is nullable, hence the optional lookup and the nullable result.
    /// </summary>
    private EmployeeContract? FindEmployeeContract() => OrgStructure.EmployeeContracts.GetOrDefault(_record.EmployeeContractId);
}
