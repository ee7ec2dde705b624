/*
 * Clearance levels ordered from None (0) through Third (3).
 */
namespace OrgStructure.Model;

public enum SecurityClearance
{
    None,
    First,
    Second,
    Third
}
