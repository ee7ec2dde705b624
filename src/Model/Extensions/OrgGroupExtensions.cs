/*
 * Converts org groups and their components between model objects and DTOs in both directions. Each
 * group conversion hands every component to the component-level FromDTO or ToDTO, so queries are
 * strings in DTOs and parsed Query objects in the model.
 */
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Model.OrgGroups;
using Salazki.SearchEngine;

namespace OrgStructure.Model.Extensions
{
    internal static class OrgGroupExtensions
    {
        /// <summary>
        /// Ties the new group to the given organization; Components is copied into a new List via
        /// ToList.
        /// </summary>
        public static OrgGroup FromDTO(this OrgGroupDTO orgGroupDTO, Organization org)
        {
            return new OrgGroup(org)
            {
                Id = orgGroupDTO.Id,
                Name = orgGroupDTO.Name,
                Description = orgGroupDTO.Description,
                Components = orgGroupDTO.Components.Select(c => c.FromDTO()).ToList(),
                IsDeleted = orgGroupDTO.IsDeleted,
                Type = orgGroupDTO.Type,
                AvailableComponentTypes = orgGroupDTO.AvailableComponentTypes,
            };
        }

        /// <summary>
        /// Components become an array, and the owning organization is not carried into the DTO.
        /// </summary>
        public static OrgGroupDTO ToDTO(this OrgGroup orgGroup)
        {
            return new OrgGroupDTO
            {
                Id = orgGroup.Id,
                Name = orgGroup.Name,
                Description = orgGroup.Description,
                Components = orgGroup.Components.Select(c => c.ToDTO()).ToArray(),
                IsDeleted = orgGroup.IsDeleted,
                Type = orgGroup.Type,
                AvailableComponentTypes = orgGroup.AvailableComponentTypes
            };
        }

        /// <summary>
        /// The query text goes through Query.Parse here, and ToDTO below turns it back with
        /// ToString, so a round trip keeps the query only as far as those two agree.
        /// </summary>
        public static OrgGroupComponent FromDTO(this OrgGroupComponentDTO orgGroupComponentDTO)
        {
            return new OrgGroupComponent
            {
                Type = orgGroupComponentDTO.Type,
                Query = Query.Parse(orgGroupComponentDTO.Query)
            };
        }

        public static OrgGroupComponentDTO ToDTO(this OrgGroupComponent orgGroupComponent)
        {
            return new OrgGroupComponentDTO
            {
                Type = orgGroupComponent.Type,
                Query = orgGroupComponent.Query.ToString()
            };
        }
    }
}
