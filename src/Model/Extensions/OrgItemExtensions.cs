/*
 * Extension methods that list the relations of an org item's own structure in which that item is
 * the principal or the dependent. Each can be narrowed to a single relation type and returns a new
 * list.
 */
namespace OrgStructure.Model.Extensions
{
    public static class OrgItemExtensions
    {
        /// <summary>
        /// Возвращает подлежащие <see cref="Relation"/>'и для принципала
        /// </summary>
        public static List<Relation> GetPrincipalRelations(this IOrgItem self, Guid? relationTypeId = null)
        {
            var result = self.OrgStructure.Relations.Where(x => x.Principal == self);
            // A null relationTypeId keeps every relation of the item; otherwise only relations
            // whose Type.Id equals the given id remain.
            if (relationTypeId.HasValue)
                result = result.Where(x => x.Type.Id == relationTypeId);

            return result.ToList();
        }

        /// <summary>
        /// Возвращает присоединившиеся <see cref="Relation"/>'и для зависимого
        /// </summary>
        public static List<Relation> GetDependentRelations(this IOrgItem self, Guid? relationTypeId = null)
        {
            // Mirrors GetPrincipalRelations, but matches on the Dependent side of each relation.
            var result = self.OrgStructure.Relations.Where(x => x.Dependent == self);
            if (relationTypeId.HasValue)
                result = result.Where(x => x.Type.Id == relationTypeId);

            return result.ToList();
        }
    }
}
