/*
 * Lists the people, org units and appointments that make up a group, each as a read-only
 * collection.
 */
using OrgStructure.Contracts.DTO;
using System.Collections.Generic;

namespace OrgStructure.OrgGroups
{
    public class OrgGroupCompositionDTO
    {
        public IReadOnlyCollection<PersonDTO> People { get; set; }

        public IReadOnlyCollection<OrgUnitDTO> OrgUnits { get; set; }

        public IReadOnlyCollection<AppointmentDTO> Appointments { get; set; }
    }
}
