/*
 * Wire form of an organization bundle: work calendar, units, people, positions, appointments and
 * the links between them, plus a version time. Every collection starts as an empty array, so a
 * bundle created with new OrganizationDTO() gives readers empty sections instead of null. The lite
 * client relies on this when a response body is null. As a record it compares by member values,
 * but the arrays inside compare by reference.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using OrgGroups;

    public record OrganizationDTO
    {
        public DateTime? VersionTime { get; set; }

        public WorkCalendarDTO WorkCalendar { get; set; }

        public OrgUnitDTO[] OrgUnits { get; set; } = new OrgUnitDTO[0];

        public PersonDTO[] Persons { get; set; } = new PersonDTO[0];

        public StaffPositionDTO[] StaffPositions { get; set; } = new StaffPositionDTO[0];

        public AppointmentDTO[] Appointments { get; set; } = new AppointmentDTO[0];

        public SubstitutionDTO[] Substitutions { get; set; } = new SubstitutionDTO[0];

        public SubordinationDTO[] Subordinations { get; set; } = new SubordinationDTO[0];

        public FavoriteItemDTO[] Favorites { get; set; } = new FavoriteItemDTO[0];

        public VacationDTO[] Vacations { get; set; } = new VacationDTO[0];

        public RelationDTO[] Relations { get; set; } = new RelationDTO[0];

        public RelationTypeDTO[] RelationTypes { get; set; } = new RelationTypeDTO[0];

        public ProcurationDTO[] Procurations { get; set; } = new ProcurationDTO[0];

        public OrgGroupDTO[] OrgGroups { get; set; } = new OrgGroupDTO[0];

        public string Json { get; set; }
    }
}
