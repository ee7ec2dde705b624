/*
 * Holds the appointment records as Appointment models keyed by Id. A record is kept only if its
 * person and staff position both resolve in the owning structure and it has not already ended.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model
{
    public sealed class AppointmentCollection : BaseCollection<Appointment, AppointmentDTO>
    {
        internal AppointmentCollection(IReadOnlyList<AppointmentDTO> records, IOrgStructure orgStructure)
            : base(records, orgStructure, c => new Appointment(c, orgStructure), x => x.Id)
        {
        }

        protected override bool IsValidRecord(AppointmentDTO record)
        {
            // This runs only when the map is first built, so People and StaffPositions may be
            // assigned after this collection is constructed.
            if (OrgStructure.People.Contains(record.PersonId) == false)
            {
                return false;
            }

            if (OrgStructure.StaffPositions.Contains(record.StaffPositionId) == false)
            {
                return false;
            }

            // With an end date set, only appointments ending today or later are kept.
            if (record.To != null)
            {
                // Есть дата окончания
                return record.To >= DateTime.Today;
            }

            return true;
        }
    }
}
