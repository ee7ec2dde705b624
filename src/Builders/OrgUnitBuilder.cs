/*
 * Creates OrgUnit objects from the bundle's unit DTOs, copying their fields and work schedules,
 * and stores them in org.OrgUnits. Parent and child links are not set here.
 */
using System.Text.RegularExpressions;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders;

internal class OrgUnitBuilder : IOrganizationBuilder
{
	private static readonly Regex NumberRegex = new Regex(@"\d+", RegexOptions.Compiled);

	public void Build(Organization org, OrganizationDTO bundle)
	{
		List<OrgUnit> orgUnits = new List<OrgUnit>();

		foreach (OrgUnitDTO orgUnitDto in bundle.OrgUnits)
		{
			var orgUnit = new OrgUnit
			{
				Organization = org,
				Id = orgUnitDto.Id,
				ExternalId = orgUnitDto.ExternalId,
				Name = orgUnitDto.Name,
				DisplayName = orgUnitDto.DisplayName ?? orgUnitDto.Name,
				ShortName = orgUnitDto.ShortName,
				Number = orgUnitDto.Number,
				Desription = orgUnitDto.Description,
				Level = orgUnitDto.Level,
				Type = orgUnitDto.Type,
				IsDeleted = orgUnitDto.IsDeleted,

				WorkSchedules = orgUnitDto.WorkSchedules.Select(x => new WorkSchedule
				{
					Description = x.Description,
					StartTime = x.StartTime,
					FinishTime = x.FinishTime,
					BreakStartTime = x.BreakStartTime,
					BreakFinishTime = x.BreakFinishTime,
					MinBreakDuration = x.MinBreakDuration,
					MaxBreakDuration = x.MaxBreakDuration,
				}).ToList(),
			};

			// For divisions, workshops, bureaus and departments without a number, the first run of
			// digits in the name becomes the number. int.Parse drops leading zeros, so a name such
			// as "Workshop 012" gives "12". A name with no digits leaves Number null.
			if (orgUnit.Number == null && (orgUnit.Type is OrgUnitType.Division or OrgUnitType.Workshop or OrgUnitType.Bureau or OrgUnitType.Department))
			{
				Match match = NumberRegex.Match(orgUnit.Name);

				if (match.Success)
				{
					orgUnit.Number = int.Parse(match.Value).ToString();
				}
			}

			orgUnits.Add(orgUnit);
		}

		org.OrgUnits = new OrgUnitsCollection(orgUnits, org);
	}
}
