/*
 * Describes one group component: its type, plus an optional query string and an optional token
 * collection.
 */
using System.Collections.Generic;

namespace OrgStructure.OrgGroups
{
    public sealed class OrgGroupComponentDTO
    {
        public Model.OrgGroups.OrgGroupComponentType Type { get; set; }

        public string? Query { get; set; }

        public ICollection<TokenDTO>? Tokens { get; set; }
    }
}
