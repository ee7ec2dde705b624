/*
 * Two-valued enum that tells apart subordinates that are staff positions from those that are org
 * units.
 */
namespace OrgStructure.Contracts
{
	public enum SubordinateType
    {
		StaffPosition,
		OrgUnit
    }
}
