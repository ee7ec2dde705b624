/*
 * A person covering an appointment for a stated reason and order number over a period. From and To
 * are non-nullable, so an absent date reads as DateTime.MinValue.
 */
namespace OrgStructure.Contracts
{
    using System;

    public class SubstitutionDTO
    {
        public Guid Id { get; set; }

        public Guid PersonId { get; set; }

        public Guid AppointmentId { get; set; }

        public string Reason { get; set; }

        public string OrderNumber { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }
    }
}
