/*
 * Holds the token name strings used by the search definitions, grouped in one nested static class
 * per indexed kind. Each name is the kind, a dot and the field. Being const, the values are
 * compiled into callers, and stored queries match them as text. Renaming a value therefore breaks
 * existing queries, while renaming the C# field does not.
 */
namespace OrgStructure.Search;

/// <summary>
/// Token names of the search index; stored org group queries refer to them by these names.
/// </summary>
public static class OrgStructureSearchTokens
{
    public static class OrgUnit
    {
        public const string Id = "OrgUnit.Id", Name = "OrgUnit.Name", DisplayName = "OrgUnit.DisplayName",
            ShortName = "OrgUnit.ShortName", Number = "OrgUnit.Number", OrganizationName = "OrgUnit.OrganizationName",
            Description = "OrgUnit.Description", Level = "OrgUnit.Level", Type = "OrgUnit.Type",
            ChiefIsActive = "OrgUnit.ChiefIsActive", Child = "OrgUnit.Child", Descendant = "OrgUnit.Descendant",
            Parent = "OrgUnit.Parent", Ancestor = "OrgUnit.Ancestor", OrgUnitAndAncestors = "OrgUnit.OrgUnitAndAncestors",
            ChiefName = "OrgUnit.ChiefName", ChiefSupervisor = "OrgUnit.ChiefSupervisor", ChiefSubordinate = "OrgUnit.ChiefSubordinate";
    }

    public static class Person
    {
        /// <summary>
        /// PersonDefinition uses both: FullName has the person itself as its value, and PostName
        /// has the staff positions of the person's appointments.
        /// </summary>
        public const string FullName = "Person.FullName", PostName = "Person.PostName";
    }

    public static class Appointment
    {
        public const string Id = "Appointment.Id", Summary = "Appointment.Summary", PersonName = "Appointment.PersonName",
            PersonFullName = "Appointment.PersonFullName", OrgUnitName = "Appointment.OrgUnitName",
            OrgUnitShortName = "Appointment.OrgUnitShortName", OrgUnitNumber = "Appointment.OrgUnitNumber",
            OrganizationName = "Appointment.OrganizationName", PostName = "Appointment.PostName",
            IsManager = "Appointment.IsManager", IsChief = "Appointment.IsChief", Supervisor = "Appointment.Supervisor",
            Subordinate = "Appointment.Subordinate", OrgUnitLevel = "Appointment.OrgUnitLevel", OrgUnitId = "Appointment.OrgUnitId",
            HiLevelOrgUnitId = "Appointment.HiLevelOrgUnitId", ParentOrgUnitId = "Appointment.ParentOrgUnitId",
            AncestorOrgUnitId = "Appointment.AncestorOrgUnitId", OrgUnitAndAncestors = "Appointment.OrgUnitAndAncestors";
    }

    public static class StaffPosition
    {
        /// <summary>
        /// Same field as Person.PostName, but under a separate token name, so a query names which
        /// kind it filters.
        /// </summary>
        public const string PostName = "StaffPosition.PostName", OrgUnitId = "StaffPosition.OrgUnitId";
    }

    public static class OrgGroup
    {
        public const string Name = "OrgGroup.Name";
    }
}
