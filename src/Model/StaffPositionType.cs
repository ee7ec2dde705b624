/*
 * Separates ordinary staff positions from special ones.
 */
namespace OrgStructure.Model;

public enum StaffPositionType
{
    Ordinary,

    Special
}
