/*
 * Tells whether a subordinate is a staff position or an org unit.
 */
namespace OrgStructure.Contracts.DTO;

public enum SubordinateType
{
    StaffPosition,
    OrgUnit
}
