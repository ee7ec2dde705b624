namespace OrgStructure.Contracts
{
    using System;

    /// <summary>
    /// A power of attorney from the granter to the proxy person; ExpirationDate null means no
    /// expiry.
    /// </summary>
    public class ProcurationDTO
    {
        public Guid Id { get; set; }

        public string Number { get; set; }

        public DateTime IssueDate { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public Guid? ProofFileId { get; set; }

        public Guid? DigitalSignatureId { get; set; }

        public Guid GranterPersonId { get; set; }

        public Guid ProxyPersonId { get; set; }
    }
}
