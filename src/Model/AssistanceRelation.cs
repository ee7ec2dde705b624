/*
 * A relation built like its base from a RelationDTO and org structure, plus a flag for access to
 * security-classified documents.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model
{
    public class AssistanceRelation : Relation
    {
        public bool CanAccessSecurityClassificationDocuments { get; set; }

        public AssistanceRelation(RelationDTO record, IOrgStructure orgStructure) : base(record, orgStructure)
        {
        }
    }
}
