/*
 * Links org units to their parents and children using each DTO's ParentOrgUnitId, and needs
 * org.OrgUnits already filled. Children are first grouped by parent id, then each parent gets its
 * list. Every unit left without children gets one shared empty collection.
 */
using System.Collections.ObjectModel;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;

namespace OrgStructure.Builders;

internal class OrgUnitParentAndChildrenBuilder : IOrganizationBuilder
{
	public void Build(Organization org, OrganizationDTO bundle)
	{
		var orgUnitByParentIdDic = new Dictionary<Guid, List<OrgUnit>>();

		foreach (OrgUnitDTO orgUnitDto in bundle.OrgUnits)
		{
			OrgUnit orgUnit = org.OrgUnits[orgUnitDto.Id];

			if (orgUnit == null)
			{
				continue;
			}

			if (orgUnitDto.ParentOrgUnitId == null)
			{
				continue;
			}

			OrgUnit orgUnitParent = org.OrgUnits[orgUnitDto.ParentOrgUnitId.Value];
			// When the parent lookup yields null, the unit is not added to any child list.
			orgUnit.ParentOrgUnit = orgUnitParent;

			if (orgUnitParent != null)
			{
				orgUnitByParentIdDic.GetOrAdd(orgUnitParent.Id, _ => new List<OrgUnit>()).Add(orgUnit);
			}
		}

		foreach ((Guid key, List<OrgUnit> value) in orgUnitByParentIdDic)
		{
			org.OrgUnits[key].ChildOrgUnits = new ReadOnlyCollection<OrgUnit>(value);
		}

		var emptyChildOrgUnits = new ReadOnlyCollection<OrgUnit>(new List<OrgUnit>());

		foreach (OrgUnit orgUnit in org.OrgUnits)
		{
			if (orgUnit.ChildOrgUnits == null)
			{
				orgUnit.ChildOrgUnits = emptyChildOrgUnits;
			}
		}
	}
}
