/*
 * Dated link between two org items of a given relation type: a principal and a dependent, each by
 * id and kind. From and To may be null.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using Model;
    using Newtonsoft.Json;

    public record RelationDTO
    {
        public Guid Id { get; set; }

        public Guid TypeId { get; set; }

        public Guid PrincipalId { get; set; }

        public OrgItemType PrincipalType { get; set; }

        public Guid DependentId { get; set; }

        public OrgItemType DependentType { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        /// <summary>
        /// The five obsolete members describe the link apart from the principal and dependent
        /// members. Nothing here keeps the two sets in step.
        /// </summary>
        [Obsolete] public string Type { get; set; }
        [Obsolete] public Guid ValueId { get; set; }
        [Obsolete] public OrgItemType ValueType { get; set; }
        [Obsolete] public Guid OtherId { get; set; }
        [Obsolete] public OrgItemType OtherType { get; set; }

        /// <summary>
        /// Properties is a single string here, not the key/value array used on persons.
        /// </summary>
        public string Properties { get; set; }
    }
}
