/*
 * Named relation type. Name is required, so every object initializer must set it.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;

    public class RelationTypeDTO
    {
        public Guid Id { get; set; }

        public required string Name { get; set; }

        public string Description { get; set; }
    }
}
