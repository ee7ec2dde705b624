/*
 * Sets DisplayName on every unit in the organization, computing each name from that unit and the
 * whole organization.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
    public class OrgUnitDisplayNameBuilder : IOrganizationBuilder
    {
        public void Build(Organization org, OrganizationDTO bundle)
        {
            // Each unit gets the whole org, so its name can draw on other units.
            org.OrgUnits.ForEach(x => x.DisplayName = x.GetDisplayName(org));
        }
    }
}
