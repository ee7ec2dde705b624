/*
 * Marks every org unit below each organization-level unit with that top unit as its root,
 * including the top unit itself, so the unit tree must already be built.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
internal class RootOrgUnitBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        foreach (OrgUnit rootOrgUnit in org.OrgUnits.OrgUnitsByLevel(OrgUnitLevel.Organization))
        {
            rootOrgUnit.RootOrgUnit = rootOrgUnit;

            foreach (OrgUnit child in rootOrgUnit.GetAllChildOrgUnits())
            {
                child.RootOrgUnit = rootOrgUnit;
            }
        }
    }
}
}
