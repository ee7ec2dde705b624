/*
 * Checks relation periods and throws RelationPeriodException at the first problem found. Every
 * relation must have From no later than To, and CEO relations for the same dependent must not
 * overlap.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class RelationPeriodException : ArgumentException
{
	public RelationPeriodException(string message) : base(message)
	{
	}
}

public static class RelationPeriodValidation
{
	public static void Validate(IEnumerable<RelationDTO> relations)
	{
		// Materialized because the input is enumerated twice.
		var all = relations.ToArray();
		foreach (var relation in all)
		{
			var from = relation.From?.Date;
			var to = relation.To?.Date;
			if (from.HasValue && to.HasValue && from.Value > to.Value)
			{
				throw new RelationPeriodException(
					$"Связь {relation.Id}: начало периода позже окончания");
			}
		}

		foreach (var relationGroup in all
			         .Where(x => x.TypeId == RelationType.CeoOrgUnitId)
			         .GroupBy(x => x.DependentId))
		{
			// A missing From sorts first.
			var ordered = relationGroup.OrderBy(x => x.From?.Date ?? DateTime.MinValue).ToArray();
			for (var i = 1; i < ordered.Length; i++)
			{
				var previousTo = ordered[i - 1].To?.Date;
				var currentFrom = ordered[i].From?.Date;
				// Both sides must be closed and strictly ordered. With a previous To of the 10th,
				// a From of the 10th throws and the 11th passes. An open-ended earlier relation
				// always conflicts with a later one.
				if (!previousTo.HasValue || !currentFrom.HasValue || currentFrom.Value <= previousTo.Value)
				{
					throw new RelationPeriodException(
						$"Пересекаются периоды CEO-связей {ordered[i - 1].Id} и {ordered[i].Id} для {relationGroup.Key}");
				}
			}
		}
	}
}
