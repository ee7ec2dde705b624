/*
 * Wraps a substitution record in which a person stands in for an appointment over a date range,
 * resolving the person and the appointment from the org structure lookups by Id only when they are
 * first read.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model.Extensions;

using static OrgStructure.Model.Extensions.PersonExtentions;

namespace OrgStructure.Model;

public sealed class Substitution : IHaveId
{
    readonly SubstitutionDTO _record;
    readonly Lazy<Person> _person;
    readonly Lazy<Appointment> _appointment;

    public IOrgStructure OrgStructure { get; }


    internal Substitution(SubstitutionDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
        // Lazy lookups put the cost of resolving Person and Appointment, and any failure of those
        // lookups, on first read instead of on construction.
        _person = new(FindPerson);
        _appointment = new(FindAppointment);
    }


    public Guid Id
        => _record.Id;
    public Person Person
        => _person.Value;
    public Appointment Appointment
        => _appointment.Value;
    public DateTime From
        => _record.From;
    public DateTime To
        => _record.To;
    public string Reason
        => _record.Reason;
    public string OrderNumber
        => _record.OrderNumber;
    public Guid? CreatorPersonId
        => _record.CreatorPersonId;
    public Guid BatchId
        => _record.BatchId;
    public bool CanAccessSecurityClassificationDocuments
        => _record.CanAccessSecurityClassificationDocuments;


    /// <summary>
    /// The date-range check is delegated to the tuple extension applied to From and To.
    /// </summary>
    public bool IsActual()
        => (From, To).IsActual();

    public override string ToString()
    {
        // Formatting reads Person and Appointment, which forces both lazy lookups.
        string person = Person.GetFullName();
        string substitutedPerson = Appointment.Person.GetFullName();
        string substitutedStaffPosition = Appointment.StaffPosition.PostName;

        return $"Замещение: {person} -> {substitutedPerson} (назначение: {substitutedStaffPosition}) с {From} по {To} [Id:{Id}]";
    }


    Person FindPerson()
        => OrgStructure.People[_record.PersonId];
    Appointment FindAppointment()
        => OrgStructure.Appointments[_record.AppointmentId];
}
