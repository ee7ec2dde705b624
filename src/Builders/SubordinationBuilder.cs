/*
 * Builds supervisor–subordinate links from the bundle's relations and attaches them to both ends.
 * The principal staff position lists its subordinates, and the dependent position or org unit
 * lists its chiefs. Staff positions and org units must be built first, because both ends are
 * resolved through org. Anything left without relations gets a shared empty collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;
using static OrgStructure.Model.SubordinationRelation;

namespace OrgStructure.Builders
{
internal class SubordinationBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        Dictionary<Guid, List<SubordinationRelation>> subordinateRelations = [];
        Dictionary<Guid, List<SubordinationRelation>> chiefRelations = [];

        // Only relations of the supervisor-subordinate type are used here, and all others are
        // ignored.
        foreach (RelationDTO subordinationDTO in bundle.Relations.Where(x =>
                     x.TypeId == OrgStructure.Model.RelationType.SupervisorSubordinateId))
        {
            // The dependent id is tried both as an org unit and as a staff position, since either
            // kind may be subordinated.
            SubordinationRelation subordinateRelation = new SubordinationRelation
            {
                Id = subordinationDTO.Id,
                Organization = org,
                StaffPosition = org.StaffPositions[subordinationDTO.PrincipalId],
                SubordinatedOrgUnit = org.OrgUnits.GetOrDefault(subordinationDTO.DependentId),
                SubordinatedStaffPosition = org.StaffPositions.GetOrDefault(subordinationDTO.DependentId)
            };

            if (subordinationDTO.Properties is not null)
            {
                // The optional Properties text is JSON. Only its IsSecretary flag is read, and a
                // null deserialization result leaves IsSecretary null.
                Properties? properties = JsonConvert.DeserializeObject<Properties>(subordinationDTO.Properties);
                subordinateRelation.IsSecretary = properties?.IsSecretary;
            }

            // A relation whose dependent matches neither an org unit nor a staff position is
            // dropped and is indexed on neither side.
            if (subordinateRelation.SubordinatedOrgUnit is not null ||
                subordinateRelation.SubordinatedStaffPosition is not null)
            {
                subordinateRelations
                    .GetOrAdd(subordinationDTO.PrincipalId, _ => [])
                    .Add(subordinateRelation);

                chiefRelations
                    .GetOrAdd(subordinationDTO.DependentId, _ => [])
                    .Add(subordinateRelation);
            }
        }

        foreach ((Guid principalId, List<SubordinationRelation> relations) in subordinateRelations)
        {
            // TrimExcess shrinks each list before it is wrapped, because the read-only collection
            // keeps the list itself rather than a copy.
            relations.TrimExcess();
            org.StaffPositions[principalId]
                .SubordinateRelations = new ReadOnlyCollection<SubordinationRelation>(relations);
        }

        foreach ((Guid dependentId, List<SubordinationRelation> relations) in chiefRelations)
        {
            // Staff positions are checked before org units when attaching chief relations to a
            // dependent id.
            StaffPosition? dependentPosition = org.StaffPositions.GetOrDefault(dependentId);

            if (dependentPosition is not null)
            {
                relations.TrimExcess();
                dependentPosition.ChiefRelations = new ReadOnlyCollection<SubordinationRelation>(relations);

                continue;
            }

            OrgUnit? dependentOrgUnit = org.OrgUnits[dependentId];

            if (dependentOrgUnit is not null)
            {
                relations.TrimExcess();
                dependentOrgUnit.ChiefRelations = new ReadOnlyCollection<SubordinationRelation>(relations);
            }
        }

        // One empty instance is shared by every position and unit that has no relations.
        ReadOnlyCollection<SubordinationRelation> emptyList = new([]);
        foreach (StaffPosition position in org.StaffPositions)
        {
            position.SubordinateRelations ??= emptyList;
            position.ChiefRelations ??= emptyList;
        }

        foreach (OrgUnit orgUnit in org.OrgUnits)
        {
            orgUnit.ChiefRelations ??= emptyList;
        }
    }
}
}
