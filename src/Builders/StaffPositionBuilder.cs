/*
 * Builds staff positions from the bundle, attaches each one to its org unit and records chiefs. It
 * then gives every org unit its list of positions and its managers. Org units must already be on
 * org, since positions look them up by id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
internal class StaffPositionBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        List<StaffPosition> staffPositions = [];

        Dictionary<Guid, List<StaffPosition>> positionsByOrg = [];
        foreach (StaffPositionDTO posDTO in bundle.StaffPositions)
        {
            StaffPosition newPos = new StaffPosition
            {
                Organization = org,
                Id = posDTO.Id,
                ExternalId = posDTO.ExternalId,
                PostName = posDTO.PostName,
                ShortPostName = posDTO.ShortPostName,
                Category = posDTO.Category,
                Type = posDTO.Type,
                IsManager = posDTO.IsManager || posDTO.IsChief,
                InternalResponsibilities = posDTO.Responsibilities == null
                    ? []
                    : new HashSet<string>(posDTO.Responsibilities),
                OrgUnit = org.OrgUnits[posDTO.OrgUnitId]
            };

            // When several positions in one unit are flagged as chief, the one read last becomes
            // the unit's Chief.
            if (posDTO.IsChief)
            {
                newPos.OrgUnit.Chief = newPos;
            }

            staffPositions.Add(newPos);

            positionsByOrg.GetOrAdd(newPos.OrgUnit.Id, _ => []).Add(newPos);
        }

        org.StaffPositions = new StaffPositionCollection(staffPositions, org);

        foreach ((Guid orgUnitId, List<StaffPosition> positions) in positionsByOrg)
        {
            OrgUnit orgUnit = org.OrgUnits[orgUnitId];

            orgUnit.StaffPositions = new ReadOnlyCollection<StaffPosition>(positions);
            // Because IsManager already includes chiefs, this keeps every manager and chief.
            // OrderBy on a bool puts false first, so manager A and chief B give the list [A, B].
            orgUnit.Managers = positions.Where(x => x.IsManager || x.IsChief).OrderBy(x => x.IsChief).ToList();
        }

        // Units with no positions get empty collections instead of null.
        foreach (OrgUnit orgUnit in org.OrgUnits)
        {
            orgUnit.StaffPositions ??= [];
            orgUnit.Managers ??= [];
        }
    }
}
}
