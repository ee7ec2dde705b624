/*
 * Two-valued gender enumeration: Male (0) and Female (1).
 */
namespace OrgStructure.Model;

public enum Gender
{
    Male,
    Female
}
