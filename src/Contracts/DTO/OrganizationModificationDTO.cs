/*
 * Batch of changes posted in one update: units, people and positions to write, appointments to
 * add, and appointment ids to remove. No array has a default, so any of them may be null.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;

    public class OrganizationModificationDTO
    {
        public OrgUnitDTO[] OrgUnits { get; set; }

        public PersonDTO[] Persons { get; set; }

        public StaffPositionDTO[] StaffPositions { get; set; }

        public AppointmentDTO[] AppointmentsToAdd { get; set; }

        public Guid[] AppointmentIdsToRemove { get; set; }
    }
}
