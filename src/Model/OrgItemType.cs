/*
 * Kind tag returned by IOrgItem.OrgItemType, covering six item kinds.
 */
namespace OrgStructure.Model;

public enum OrgItemType
{
    StaffPosition,

    OrgUnit,

    Appointment,

    Person,

    Procuration,

    OrgGroup
}
