/*
 * Replaces org.RelationTypes with a collection built from the bundle's relation type records,
 * copying the id, name and description of each.
 */
using System.Linq;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
internal class RelationTypeBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        org.RelationTypes = new RelationTypeCollection(bundle.RelationTypes.Select(x =>
                new RelationType
                {
                    Id = x.Id,
                    Name = x.Name,
                    Description = x.Description
                }),
            org);
    }
}
}
