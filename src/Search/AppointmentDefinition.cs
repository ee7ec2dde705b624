/*
 * Describes how an Appointment is indexed by the search engine. Build registers the document id, a
 * holder selector and the token definitions. BuildTokenDefinitions yields one definition per
 * searchable facet of the appointment, its person, its staff position and the position's org unit.
 * Each definition chains a value selector with optional string, guid, number and term projections,
 * plus a display name and a sort flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Salazki.SearchEngine;
using OrgStructure.Model;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Search
{
    public class AppointmentDefinition : DocumentDefinition<Appointment>
    {
        /// <summary>
        /// The holder selector returns an empty Guid array for every appointment, so no document
        /// carries holder ids.
        /// </summary>
        public override void Build(IDocumentDefinitionBuilder<Appointment> builder)
        {
            builder
                .Id(x => x.Id)
                .Holders(x => Array.Empty<Guid>())
                .Tokens(BuildTokenDefinitions)
                .Build(this);
        }

        /// <summary>
        /// This is an iterator, so no token is built until the builder enumerates the sequence;
        /// tokens reach the builder in the order they are yielded here.
        /// </summary>
        private IEnumerable<ITokenDefinitionBuilder<Appointment>> BuildTokenDefinitions(ITokenDefinitionsBuilder<Appointment> builder)
        {
            // The value ignores the appointment, so every document gets the same
            // OrgStructureItem.Appointment marker.
            yield return builder.Token("OrgStructureItem").Value(x => OrgStructureItem.Appointment);
            // The value is the appointment itself, so the summary exposes its id as a guid and the
            // person's full name as the sort string. Its terms mix person, post and unit names.
            // The organization name term is null when GetOrganizationOrgUnit returns null.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.Summary)
                .Value(x => x)
                .Guid(x => x.Id)
                .String(x => x.Person.GetFullName())
                .Terms(x => new[]
                {
                    x.Person.GetFullName(),
                    x.StaffPosition.PostName,
                    x.StaffPosition.OrgUnit.Name,
                    x.StaffPosition.OrgUnit.GetOrganizationOrgUnit()?.Name,
                    x.StaffPosition.OrgUnit.ShortName,
                    x.StaffPosition.OrgUnit.Number
                })
                .DisplayName(@"ФИО")
                .SortByStringValue();
            yield return builder.Token(OrgStructureSearchTokens.Appointment.Id).Value(x => x.Id);
            // Only the last and first names are terms here, so a middle name or initials will not
            // match this token; PersonFullName below covers those.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.PersonName)
                .Value(x => x.Person)
                .String(x => x.GetFullName())
                .Terms(x => new[]
                {
                    x.LastName,
                    x.FirstName
                })
                .DisplayName(@"ФИО")
                .SortByStringValue();
            // A null middle name becomes an empty term. Initials and full-name forms are added as
            // terms. Unlike PersonName, this token sets no display name and no sort.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.PersonFullName)
                .Value(x => x.Person)
                .String(x => x.GetFullName())
                .Terms(x => new[]
                {
                    x.LastName,
                    x.FirstName,
                    x.MiddleName ?? String.Empty,
                    x.GetInitialsWithLastName(),
                    x.GetLastNameWithInitials(),
                    x.GetFullName()
                });
            // The sort and display string includes the organization. The organization-name term is
            // null when the unit has no organization unit.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitName)
                .Value(x => x.StaffPosition.OrgUnit)
                .String(x => x.GetFullNameWithOrganization())
                .Terms(x => new[]
                {
                    x.Name,
                    x.GetOrganizationOrgUnit()?.Name,
                    x.ShortName,
                    x.Number,
                    x.DisplayName,
                })
                .SortByStringValue()
                .DisplayName(@"Подразделение");
            // A null short name becomes an empty term, while the string value keeps the null.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitShortName)
                .Value(x => x.StaffPosition.OrgUnit)
                .String(x => x.ShortName)
                .Terms(x => x.ShortName ?? String.Empty)
                .SortByStringValue()
                .DisplayName(@"Краткое имя");
            // Same handling as the short name: a null number is indexed as an empty term but stays
            // null as the string.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitNumber)
                .Value(x => x.StaffPosition.OrgUnit)
                .String(x => x.Number)
                .Terms(x => x.Number ?? string.Empty)
                .SortByStringValue()
                .DisplayName(@"Номер подразделения");
            // An organisation unit at level None is mapped to null, so such appointments carry no
            // organisation value and cannot be matched or sorted by organisation.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrganizationName)
                .Value(x => x.StaffPosition.OrgUnit.GetOrganizationOrgUnit() is { Level: not OrgUnitLevel.None } organization ? organization : null)
                .String(x => x.Name)
                .Terms(x => x.Name)
                .SortByStringValue()
                .DisplayName(@"Организация");
            // Inactive appointments map to null, so only active ones can be matched or sorted by
            // post.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.PostName)
                .Value(x => x.IsActive() ? x.StaffPosition : null)
                .String(x => x.PostName)
                .Terms(x => x.PostName)
                .SortByStringValue()
                .DisplayName(@"Должность");
            // When the flag is false the string is null, so only managers get searchable text;
            // IsChief below sets text for both outcomes.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.IsManager)
                .Value(x => x.IsManager())
                .String(x => x ? "Руководство подразделений" : null);
            yield return builder.Token(OrgStructureSearchTokens.Appointment.IsChief)
                .Value(x => x.IsChief())
                .String(x => x ? "Является начальником подразделения" : "Не является начальником подразделения")
                .DisplayName(@"Ялвляется или нет начальником подразделения");
            // Collects ids of active appointments on every position above this one for all
            // subordination types; positions with no appointment are dropped.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.Supervisor)
                .Values(x => x.StaffPosition.GetSupervisors(SubordinationType.All)
                    .Select(c => c.Appointment)
                    .Where(a => a != null)
                    .Where(a => a.IsActive())
                    .Select(a => a.Id)
                );
            // The mirror of Supervisor, walking downward to subordinate positions with the same
            // filters.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.Subordinate)
                .Values(x => x.StaffPosition.GetSubordinates(SubordinationType.All)
                    .Select(c => c.Appointment)
                    .Where(a => a != null)
                    .Where(a => a.IsActive())
                    .Select(a => a.Id)
                );
            // The level enum is cast to long for numeric queries. The fixed label term lets a
            // search for the label match appointments at any level.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitLevel)
                .Value(x => x.StaffPosition.OrgUnit.Level)
                .Number(x => (long)x)
                .String(x => x.GetDisplayName())
                .Terms(x => new[]
                {
                    "Уровень подразделения",
                    x.GetDisplayName()
                })
                .DisplayName(@"Уровень подразделения");
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitId).Value(x => x.StaffPosition.OrgUnit.Id);
            yield return builder.Token(OrgStructureSearchTokens.Appointment.HiLevelOrgUnitId)
                .Value(x => x.StaffPosition.OrgUnit.GetHiLevelOrgUnit().Id);
            // A unit without a parent yields a null value.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.ParentOrgUnitId).Value(x => x.StaffPosition.OrgUnit.ParentOrgUnit?.Id);
            // Indexes every ancestor unit's id, without the unit itself; OrgUnitAndAncestors below
            // includes it.
            yield return builder.Token(OrgStructureSearchTokens.Appointment.AncestorOrgUnitId).Values(x => x.StaffPosition.OrgUnit.GetAllParentOrgUnits().Select(p => p.Id));
            yield return builder.Token(OrgStructureSearchTokens.Appointment.OrgUnitAndAncestors)
                .Values(x =>
                {
                    // A deleted unit yields no values, so its appointments drop out of this token
                    // entirely.
                    var orgUnit = x.StaffPosition.OrgUnit;
                    // Otherwise the unit comes first, then its ancestors. An appointment in unit C
                    // under B under A is indexed under C, B and A, so filtering by A also finds
                    // it.
                    return orgUnit.IsDeleted ? Array.Empty<OrgUnit>() : orgUnit.GetAllParentOrgUnits().Prepend(orgUnit);
                })
                .String(x => $"{x.GetFullNameWithOrganization()} и вложенные")
                .Guid(x => x.Id)
                .Terms(x => new[]
                {
                    x.Name,
                    x.GetOrganizationOrgUnit()?.Name,
                    x.ShortName,
                    x.Number
                })
                .SortByStringValue()
                .DisplayName("Подразделение и вложенные");
        }
    }
}
