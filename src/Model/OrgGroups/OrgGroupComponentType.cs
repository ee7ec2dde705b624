/*
 * Kinds of members an org group is built from: employees, org units or appointments.
 */
namespace OrgStructure.Model.OrgGroups;

public enum OrgGroupComponentType
{
    Employees,

    OrgUnits,

    Appointments
}
