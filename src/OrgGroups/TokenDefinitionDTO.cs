/*
 * Describes a token definition by name, display name and description.
 */
namespace OrgStructure.OrgGroups
{
    public class TokenDefinitionDTO
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }
}
