/*
 * A person's vacation with its state. Either end of the period may be missing, because both dates
 * are nullable.
 */
namespace OrgStructure.Contracts
{
    using System;

    public class VacationDTO
    {
        public Guid Id { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public Guid PersonId { get; set; }

        public VacationState State { get; set; }
    }
}
