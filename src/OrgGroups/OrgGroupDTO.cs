/*
 * Carries a group's id, name, deletion flag and components; array entries may be null.
 */
using System;

namespace OrgStructure.OrgGroups
{
    public sealed class OrgGroupDTO
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public OrgGroupComponentDTO?[] Components { get; set; }

        public bool IsDeleted { get; set; }
    }
}
