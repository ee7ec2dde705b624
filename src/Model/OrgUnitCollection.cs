/*
 * Builds OrgUnit objects from unit records through the shared base collection, keyed by Id, and
 * filters them by level, sorted by name.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class OrgUnitCollection : BaseCollection<OrgUnit, OrgUnitDTO>
{
	internal OrgUnitCollection(IReadOnlyList<OrgUnitDTO> records, IOrgStructure orgStructure)
		: base(records, orgStructure, record => new OrgUnit(record, orgStructure), record => record.Id)
	{
	}

	public IReadOnlyList<OrgUnit> OrgUnitsByLevel(params OrgUnitLevel[] levels)
	{
		var list = new List<OrgUnit>();
		// A null array and a call with no arguments both give an empty result.
		if (levels == null)
		{
			return list;
		}

		foreach (var item in this)
		{
			if (levels.Contains(item.Level))
			{
				list.Add(item);
			}
		}

		List<OrgUnit> ordered = new List<OrgUnit>();
		ordered.AddRange(list.OrderBy(x => x.Name));
		return new ReadonlyListDecorator<OrgUnit>(ordered);
	}
}
