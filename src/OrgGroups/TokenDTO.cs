/*
 * A token with a numeric id, its definition, its text and a negative flag.
 */
namespace OrgStructure.OrgGroups
{
    public class TokenDTO
    {
        public long Id { get; set; }

        public TokenDefinitionDTO Definition { get; set; }

        public bool IsNegative { get; set; }

        public string Text { get; set; }
    }
}
