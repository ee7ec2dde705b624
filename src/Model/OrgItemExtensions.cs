/*
 * These look up the relations of the item's organisation in which the item is the principal or the
 * dependent side. They can optionally narrow the result to one relation type id and return it as a
 * new list.
 */
namespace OrgStructure.Model
{
    public static class OrgItemExtensions
    {
        public static List<Relation> GetPrincipalRelations(this IOrgItem self, Guid? relationTypeId = null)
        {
            var relations = self.Organization.Relations.Where(x => x.Principal == self);

            if (relationTypeId != null) relations = relations.Where(x => x.Type.Id == relationTypeId);

            // The collection expression materialises the filtered query into a new list, so later
            // changes to the organisation's relations do not alter the returned list.
            return [.. relations];
        }
        public static List<Relation> GetDependentRelations(this IOrgItem self, Guid? relationTypeId = null)
        {
            var relations = self.Organization.Relations.Where(x => x.Dependent == self);

            if (relationTypeId != null) relations = relations.Where(x => x.Type.Id == relationTypeId);

            return [.. relations];
        }
    }
}
