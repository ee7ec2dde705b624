/*
 * Maps the OrgStructureItem enum and other enums onto search-index tokens and queries. Enum values
 * are indexed as a display-name string, an integer number and display-name terms. The query
 * helpers then compare the number form, so documents are filtered by kind through ValueEquals. The
 * term helpers pass a fixed set of token names to MeetsTerm for each entity kind.
 */
using Salazki.SearchEngine;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace OrgStructure.Search
{
    internal static class SearchEngineExtensions
    {
        /// <summary>
        /// Round-trips the value through its name and unboxes it as int before widening to long, so
        /// T must be int-backed, or the unboxing cast throws.
        /// </summary>
        internal static Query ValueEquals<T>(this Query.QueryableToken self, T enumValue) where T : Enum
        {
            var parsed = System.Enum.Parse(typeof(T), enumValue.ToString());
            return self.ValueEquals((long)(int)parsed);
        }
        /// <summary>
        /// Each Is… helper matches the integer form of the OrgStructureItem token that Enum()
        /// writes for the document.
        /// </summary>
        internal static Query IsOrgUnit(this Query.QueryableDocument self) => self.Token("OrgStructureItem").ValueEquals(OrgStructureItem.OrgUnit);
        internal static Query IsPerson(this Query.QueryableDocument self) => self.Token("OrgStructureItem").ValueEquals(OrgStructureItem.Person);
        internal static Query IsAppointment(this Query.QueryableDocument self) => self.Token("OrgStructureItem").ValueEquals(OrgStructureItem.Appointment);
        internal static Query IsOrgGroup(this Query.QueryableDocument self) => self.Token("OrgStructureItem").ValueEquals(OrgStructureItem.OrgGroup);
        // The term queries cover what the in-memory fallback reads; a blank term gives a null query.
        internal static Query OrgUnitMeetsTerm(this Query.QueryableDocument self, string term)
            => self.MeetsTerm(term, OrgStructureSearchTokens.OrgUnit.Name, OrgStructureSearchTokens.OrgUnit.Description, OrgStructureSearchTokens.OrgUnit.ChiefName);
        /// <summary>
        /// People are matched on full name and post name only.
        /// </summary>
        internal static Query PersonMeetsTerm(this Query.QueryableDocument self, string term)
            => self.MeetsTerm(term, OrgStructureSearchTokens.Person.FullName, OrgStructureSearchTokens.Person.PostName);
        /// <summary>
        /// Org groups are matched on name only.
        /// </summary>
        internal static Query OrgGroupMeetsTerm(this Query.QueryableDocument self, string term)
            => self.MeetsTerm(term, OrgStructureSearchTokens.OrgGroup.Name);
        /// <summary>
        /// Registers three forms of one value: the display name as a string, the int value as a
        /// number for ValueEquals, and the display name as search terms.
        /// </summary>
        internal static ITokenDefinitionBuilder<TValue, T> Enum<TValue, T>(this ITokenDefinitionBuilder<TValue, T> self) where TValue : Enum
        {
            return self.String(x => x.GetDisplayName())
                .Number(x => (long)(int)(object)x)
                .Terms(x => x.GetDisplayName()!);
        }
        internal static ITokenDefinitionBuilder<TValue, T> KnownEnumValues<TValue, T>(this ITokenDefinitionBuilder<TValue, T> self) where TValue : Enum
        {
            // Declares every value defined on the enum type as a known value of the token.
            return self.KnownValues(System.Enum.GetValues(typeof(TValue)).Cast<TValue>().ToArray());
        }
        /// <summary>
        /// Returns null when the value has no same-named member, as with an undefined or combined
        /// flags value whose ToString is numeric, or when the member lacks a DisplayAttribute.
        /// </summary>
        internal static string? GetDisplayName<T>(this T self) where T : Enum
        {
            var target = self.GetType().GetMember(self.ToString()).SingleOrDefault();
            if (target == null)
                return null;
            return target.GetCustomAttribute<DisplayAttribute>()?.Name;
        }
    }
}
