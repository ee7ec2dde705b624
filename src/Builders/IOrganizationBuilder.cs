/*
 * Contract for steps that fill part of an Organization from a DTO bundle.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
    internal interface IOrganizationBuilder
    {
        void Build(Organization org, OrgStructure.Contracts.DTO.OrganizationDTO bundle);
    }
}
