/*
 * Builds org.OrgGroups by converting each group DTO with FromDTO against the organization; a null
 * OrgGroups list in the bundle yields an empty collection.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Builders;

internal class OrgGroupBuilder : IOrganizationBuilder
{
	public void Build(Organization org, OrganizationDTO bundle)
	{
		List<OrgGroup> orgGroups = bundle.OrgGroups == null ? new List<OrgGroup>() : bundle.OrgGroups.Select(x => x.FromDTO(org)).ToList();

		org.OrgGroups = new OrgGroupCollection(orgGroups, org);
	}
}
