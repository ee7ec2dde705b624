/*
 * Resolves org-group components into concrete documents from a search index. For each component it
 * ANDs a filter on the document kind that the component type selects with the component's own
 * query. It then fetches every match and keeps only the id and kind of each. Components are
 * searched one after another, and results are concatenated in component order. A document that
 * matches several components appears once per component.
 */
using OrgStructure.Model.OrgGroups;
using Salazki.SearchEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.Search
{
    public sealed class SearchOrganizationView
    {
        /// <summary>
        /// Name under which this view is keyed.
        /// </summary>
        internal static string ViewKey => "OrgStructure_SearchOrganizationView";
        public ISearchIndex Index { get; }

        internal SearchOrganizationView(ISearchIndex searchIndex)
        {
            Index = searchIndex;
        }

        internal async Task<List<Item>> GetOrgGroupComponents(IEnumerable<OrgGroupComponent> components, CancellationToken ct)
        {
            List<Item> result = new List<Item>();
            foreach (var component in components)
            {
                var request = new SearchDocumentsRequest
                {
                    SearchQuery = CreateSearchQuery(component),
                    Count = int.MaxValue,
                    TokensToReturn = new string[] { "OrgStructureItem" }
                };
                var items = (await Index.GetSearchContext().SearchDocuments(request, ct))
                    .Select(x => new Item(x, component.Type)).ToList();
                result.AddRange(items);
            }
            return result;
        }

        private Query CreateSearchQuery(OrgGroupComponent component)
        {
            Query query = component.Type switch
            {
                OrgGroupComponentType.Appointments => Query.Build(x => x.IsAppointment()),
                OrgGroupComponentType.Employees => Query.Build(x => x.IsPerson()),
                OrgGroupComponentType.OrgUnits => Query.Build(x => x.IsOrgUnit()),
                _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(nameof(component.Type))
            };
            // A component query that matches other kinds is still narrowed to the kind chosen
            // above.
            return query & component.Query;
        }

        internal class Item
        {
            public Item(IDocumentEntry item, OrgGroupComponentType componentType)
            {
                // Depends on the OrgStructureItem token being listed in TokensToReturn for the
                // request.
                ItemType = item.GetTokenEnumValue<OrgStructureItem>("OrgStructureItem");
                ComponentType = componentType;
                Id = item.DocumentId;
            }
            public OrgStructureItem ItemType { get; set; }
            public OrgGroupComponentType ComponentType { get; set; }
            public Guid Id { get; set; }
        }
    }
}
