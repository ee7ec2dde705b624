/*
 * Describes how an OrgUnit is indexed for the search engine. Build registers the unit's Id as the
 * document key, the unit-level tokens from BuildTokenDefinitions and an empty holder list. It then
 * adds a StaffPosition component for the chief, whose tokens come from BuildChiefTokenDefinitions.
 * Both token methods are iterators that the builder consumes. Most text tokens carry the unit
 * itself as their value, with the display string and search terms derived from it.
 */
using OrgStructure.Model;
using OrgStructure.Model.Extensions;
using Salazki.SearchEngine;

namespace OrgStructure.Search;
public class OrgUnitDefinition : DocumentDefinition<OrgUnit>
{
	public override void Build(IDocumentDefinitionBuilder<OrgUnit> builder)
	{
		builder
			.Id(x => x.Id)
			.Tokens(BuildTokenDefinitions)
			.Holders(x => [])
			// Руководитель
			.Component<StaffPosition>(componentBuilder => componentBuilder
					.Skip(x => x.Chief?.GetAppointedPerson() is null)
					.Get(x => x.Chief)
					.Tokens(BuildChiefTokenDefinitions))
			.Build(this);
	}

	private IEnumerable<ITokenDefinitionBuilder<OrgUnit>> BuildTokenDefinitions(ITokenDefinitionsBuilder<OrgUnit> builder)
	{
		// Marks every document of this definition as an org unit, so a shared index can tell it
		// apart from other org-structure items.
		yield return builder
				.Token("OrgStructureItem")
				.Value(x => OrgStructureItem.OrgUnit);

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Id)
			.Value(x => x.Id);

		// A deleted unit yields a null value here and in the other tokens that use the same
		// IsDeleted check. The Id, Level, ChiefIsActive and OrganizationName tokens do not check
		// IsDeleted.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Name)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.GetFullNameWithOrganization())
			.Terms(x =>
			[
				x.Name,
				x.GetOrganizationOrgUnit()?.Name,
				x.ShortName,
				x.Number,
				x.DisplayName
			])
			.DisplayName("Подразделение")
			.SortByStringValue();

		// As in the Name token, a unit with no organisation unit gets no organisation term.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.DisplayName)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.DisplayName)
			.Terms(x =>
			[
				x.Name,
				x.GetOrganizationOrgUnit()?.Name,
				x.ShortName,
				x.Number,
				x.DisplayName
			])
			.DisplayName("Подразделение")
			.SortByStringValue();

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.ShortName)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.ShortName)
			.Terms(x => x.ShortName)
			.DisplayName("Сокращенное название")
			.SortByStringValue();

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Number)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.Number?.ToString())
			.Terms(x => x.Number?.ToString())
			.DisplayName("Номер подразделения")
			.SortByStringValue();

		// Filled only when the organisation unit exists and its Level is not None; otherwise the
		// value is null.
		yield return builder
			.TextToken(OrgStructureSearchTokens.OrgUnit.OrganizationName)
			.Value(x => x.GetOrganizationOrgUnit() is { Level: not OrgUnitLevel.None } organization
				? organization.Name
				: null);

		// Desription is the model's property name and is used exactly as it stands.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Description)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.Desription)
			.Terms(x => x.Desription)
			.DisplayName("Описание подразделения")
			.SortByStringValue();

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Level)
			.Value(x => x.Level)
			.DisplayName("Уровень подразделения")
			.Enum()
			.KnownEnumValues();

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Type)
			.Value(x => x.IsDeleted ? null : x)
			.String(x => x.GetTypeDisplayString())
			.Terms(x => x.GetTypeDisplayString())
			.DisplayName("Тип подразделения");

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.ChiefIsActive)
			.Value(x => x.IsActive());

		// Child holds only the direct children's ids, while Descendant below uses
		// GetAllChildOrgUnits; a deleted unit gets an empty list for both.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Child)
			.Values(x => x.IsDeleted ? [] : x.ChildOrgUnits.Select(c => c.Id));

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Descendant)
			.Values(x => x.IsDeleted ? [] : x.GetAllChildOrgUnits().Select(c => c.Id));

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Parent)
			.Value(x => x.IsDeleted ? null : x.ParentOrgUnit?.Id);

		// Deleted ancestors are dropped, so a live unit is not found under a deleted parent in the
		// ancestor search.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.Ancestor)
			.Values(x => x.IsDeleted
				? []
				: x.GetAllParentOrgUnits().Where(o => !o.IsDeleted).Select(p => p.Id));

		// The unit itself is prepended to all of its parents, with deleted parents kept. A search
		// by unit A therefore matches A and every unit whose parent chain contains A, matching the
		// "и вложенные" label.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.OrgUnitAndAncestors)
			.Values(x => x.IsDeleted
				? []
				: x.GetAllParentOrgUnits().Prepend(x))
			.String(x => x.GetFullNameWithOrganization() + " и вложенные", false)
			.Guid(x => x.Id)
			.Terms(x =>
			[
				x.Name,
				x.GetOrganizationOrgUnit()?.Name,
				x.ShortName,
				x.Number,
				x.DisplayName
			])
			.DisplayName("Подразделение и вложенные")
			.SortByStringValue();
	}

	private IEnumerable<ITokenDefinitionBuilder<StaffPosition>> BuildChiefTokenDefinitions(ITokenDefinitionsBuilder<StaffPosition> builder)
	{
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.ChiefName)
			.Value(x => x.GetAppointedPerson())
			.String(x => x.GetFullName())
			.Terms(x =>
			[
				x.LastName,
				x.FirstName
			])
			.DisplayName("Начальник");

		// The supervisors' appointments are collected, null and inactive ones are removed, and the
		// remaining appointment ids are indexed; ChiefSubordinate applies the same steps to
		// subordinates.
		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.ChiefSupervisor)
			.Values(x => x
				.GetSupervisors(SubordinationType.All)
				.Select(c => c.Appointment)
				.Where(a => a is not null)
				.Where(a => a.IsActive())
				.Select(s => s.Id));

		yield return builder
			.Token(OrgStructureSearchTokens.OrgUnit.ChiefSubordinate)
			.Values(x => x
				.GetSubordinates(SubordinationType.All)
				.Select(c => c.Appointment)
				.Where(a => a is not null)
				.Where(a => a.IsActive())
				.Select(a => a.Id));
	}
}
