/*
 * Carries the free-form key/value properties of one org item, tagged with that item's id and its
 * kind.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using Model;

    public class OrgItemPropertiesDTO
    {
        public Guid Id { get; set; }

        public Guid OrgItemId { get; set; }

        public OrgItemType OrgItemType { get; set; }

        public OrgItemPropertyDTO[] Properties { get; set; }
    }
}
