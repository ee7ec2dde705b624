/*
 * Names the allowed org unit type strings as constants and gathers all seven in PossibleValues, a
 * case-sensitive set for checking whether a type string is known.
 */
namespace OrgStructure.Model;

public class OrgUnitType
{
	public static readonly string Organization = "Organization";

	public static readonly string Division = "Division";

	public static readonly string Department = "Department";

	public static readonly string Administration = "Administration";

	public static readonly string Bureau = "Bureau";

	public static readonly string Group = "Group";

	public static readonly string Workshop = "Workshop";

	public static readonly IReadOnlySet<string> PossibleValues = new HashSet<string> { Organization, Department, Administration, Bureau, Group, Division, Workshop };
}
