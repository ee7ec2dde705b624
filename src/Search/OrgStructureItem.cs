namespace OrgStructure.Search;

/// <summary>
/// Kind of a document in the search index (token "OrgStructureItem"); stored queries hold the
/// numbers, so add new kinds at the end.
/// </summary>
public enum OrgStructureItem
{
    OrgUnit,

    Person,

    Appointment,

    StaffPosition,

    OrgGroup
}
