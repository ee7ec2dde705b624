/*
 * Wraps an employee contract record and lazily lists the appointments whose contract points back
 * to it.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class EmployeeContract : IHaveId
{
    private readonly EmployeeContractDTO _record;
    private readonly Lazy<IReadOnlyList<Appointment>> _appointments;
    
    internal EmployeeContract(EmployeeContractDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        _appointments = new(CollectAppointments);
    }

    internal IOrgStructure OrgStructure { get; }

    public Guid Id => _record.Id;

    public string? ExternalId => _record.ExternalId;

    public string? Number => _record.Number;

    public DateTime Date => _record.Date;

    public DateTime? EndDate => _record.EndDate;

    public IReadOnlyList<Appointment> Appointments => _appointments.Value;

    public bool? IsEdmsAccepted => _record.IsEdmsAccepted;

    private IReadOnlyList<Appointment> CollectAppointments()
    {
        // Scans every appointment once, on first access, and caches the result. Appointments
        // rejected by AppointmentCollection's validity check never appear, because enumeration
        // covers only valid entries.
        return OrgStructure.Appointments
            .Where(x => x.EmployeeContract is not null && x.EmployeeContract.Id == Id)
            .ToList();
    }
}
