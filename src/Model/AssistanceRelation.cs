using OrgStructure.Model.Security;

namespace OrgStructure.Model
{
    public class AssistanceRelation : Relation
    {
        /// <summary>
        /// Only says whether this relation's unit may access classified documents; nothing here
        /// enforces it.
        /// </summary>
        public bool CanAccessSecurityClassificationDocuments { get; set; }

        public AssistanceRelation(Guid id, RelationType type, IOrgItem principal, IOrgItem dependent) : base(id, type, principal, dependent)
        {
        }
    }
}
