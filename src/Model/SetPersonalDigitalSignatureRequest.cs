/*
 * Pairs a person with a signature serial number and optional validity dates.
 */
using System;

namespace OrgStructure.Model
{
    public class SetPersonalDigitalSignatureRequest
    {
        public Person Person { get; set; }

        public string SerialNumber { get; set; }

        public DateTime? ValidFromDate { get; set; }

        public DateTime? ValidToDate { get; set; }

        /// <summary>
        /// Each new instance gets a random identifier unless a caller sets one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
