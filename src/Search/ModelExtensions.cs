/*
 * Searches the org units, persons and org groups of an org structure. When the structure exposes a
 * SearchOrganizationView, a Query built from a type check and a term check runs against the view's
 * index, and the ranked document ids are mapped back to model objects. Otherwise the collection is
 * scanned in memory: each item's text is checked against the term's lexemes, ignoring case, and
 * the results are sorted by name.
 */
using Salazki.SearchEngine;
using OrgStructure.Common.Extensions;
using OrgStructure.Extensions;
using OrgStructure.Model.Extensions;
using OrgStructure.Model.OrgGroups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.Search
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Returns null when no view is registered under ViewKey, and also when the stored value is
        /// not a SearchOrganizationView, because of the as cast; callers treat both cases as no
        /// index.
        /// </summary>
        public static async Task<SearchOrganizationView?> GetSearchView(this OrgStructure.Model.IOrgStructure self, CancellationToken ct = default)
        {
            return self.Views.TryGetValue(SearchOrganizationView.ViewKey, out var view) ? await view.GetValue(ct) as SearchOrganizationView : null;
        }

		public static async Task<List<OrgStructure.Model.OrgUnit>> Search(this OrgStructure.Model.OrgUnitCollection self, string term, CancellationToken ct = default)
        {
            SearchOrganizationView? searchOrgView = await self.OrgStructure.GetSearchView(ct);
            if (searchOrgView is null)
            {
                // Without the index, a null or whitespace term yields an empty list instead of
                // every unit.
                if (term.IsNullOrWhiteSpace())
                    return new List<OrgStructure.Model.OrgUnit>();

                string[] lexems = term.ToLexems();

                // A unit matches only if its combined GetText string passes ContainsAll for the
                // lexemes; results follow Name order, not relevance.
                return self.Where(x => GetText(x).ContainsAll(lexems, StringComparison.OrdinalIgnoreCase)).OrderBy(x => x.Name).ToList();
            }
            else
            {
                Salazki.SearchEngine.Query query = Query.Build((doc) => doc.IsOrgUnit() & doc.OrgUnitMeetsTerm(term));

                // Order here comes from the index ranking, and each DocumentId is resolved through
                // the collection indexer.
                return (await searchOrgView.Index.GetSearchContext().RankedSearchDocuments(query)).Select(x => self[x.DocumentId]).ToList();
            }
        }

		public static async Task<List<OrgStructure.Model.Person>> Search(this OrgStructure.Model.PersonCollection self, string term, CancellationToken ct = default)
        {
            SearchOrganizationView? searchOrgView = (await self.OrgStructure.GetSearchView(ct));
            if (searchOrgView is null)
            {
                if (term.IsNullOrWhiteSpace())
                    return new List<OrgStructure.Model.Person>();

                string[] lexems = term.ToLexems();

                // In the fallback, persons are ordered by full name, while the index path keeps
                // the ranked order.
                return self.Where(x => GetText(x).ContainsAll(lexems, StringComparison.OrdinalIgnoreCase)).OrderBy(x => x.GetFullName()).ToList();
            }
            else
            {
                Salazki.SearchEngine.Query query = Query.Build((doc) => doc.IsPerson() & doc.PersonMeetsTerm(term));

                return (await searchOrgView.Index.GetSearchContext().RankedSearchDocuments(query)).Select(x => self[x.DocumentId]).ToList();
            }
        }

        public static async Task<List<OrgStructure.Model.OrgGroups.OrgGroup>> Search(this OrgGroupCollection self, SearchOrgGroupsRequest request, CancellationToken ct = default)
        {
            SearchOrganizationView? searchOrgView = await self.OrgStructure.GetSearchView(ct);
            if (searchOrgView is null)
            {
                if (request.Term.IsNullOrWhiteSpace())
                    return new List<OrgStructure.Model.OrgGroups.OrgGroup>();

                string[] lexemes = request.Term.ToLexems();

                // The fallback matches on Name only and sorts by Name before Skip and Count, so
                // pages follow name order.
                return self.Where(x => x.Name.ContainsAll(lexemes, StringComparison.OrdinalIgnoreCase)).OrderBy(x => x.Name).Skip(request.Skip).Take(request.Count).ToList();
            }
            else
            {
                Query? query = Query.Build((doc) => doc.IsOrgGroup() & doc.OrgGroupMeetsTerm(request.Term));

                // A null query returns an empty list without touching the index.
                if (query is null)
                {
                    return new List<OrgStructure.Model.OrgGroups.OrgGroup>();
                }

                // Only this search pages through Skip and Count, with or without the view, and it
                // drops ids that GetOrDefault cannot resolve instead of relying on the indexer.
                return (await searchOrgView.Index.GetSearchContext().RankedSearchDocuments(query: query, skip: request.Skip, take: request.Count))
                    .Select(x => self.GetOrDefault(x.DocumentId))
                    .Where(x => x is not null)
                    .ToList()!;
            }
        }

		private static string GetText(OrgStructure.Model.OrgUnit orgUnit)
        {
            // Null-conditional access leaves the last name empty when there is no chief,
            // appointment or person, so such units still match on name and description.
            return $"{orgUnit.Name} {orgUnit.Desription} {orgUnit.Chief?.Appointment?.Person?.LastName}";
        }

        private static string GetText(OrgStructure.Model.Person person)
        {
            // Post names and the full name are joined with spaces, so lexemes may hit different
            // parts; for example, "engineer smith" matches a person holding an Engineer post whose
            // name contains Smith.
            List<string> list = person.Appointments.Select(x => x.StaffPosition.PostName).ToList();
            list.Add(person.GetFullName());
            return string.Join(" ", list);
        }
    }
}
