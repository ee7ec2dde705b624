/*
 * Describes one power of attorney as a record with settable properties. The dates after issue, the
 * linked files and the signature are optional, while the issue date and the three party Ids are
 * not nullable.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;

    /// <summary>
    /// A power of attorney from the granter to the proxy person; ExpirationDate null means no
    /// expiry.
    /// </summary>
    public record ProcurationDTO
    {
        public Guid Id { get; set; }

        public string Number { get; set; }

        public string InternalNumber { get; set; }

        public DateTime IssueDate { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Revocation and deactivation are separate nullable dates, and nothing here derives one
        /// from the other or from ExpirationDate.
        /// </summary>
        public DateTime? RevocationDate { get; set; }

        public DateTime? DeactivationTime { get; set; }

        public Guid? ProofFileId { get; set; }

        public Guid? DigitalSignatureId { get; set; }

        public Guid GranterOrganizationId { get; set; }

        public Guid? GranterSignatureFileId { get; set; }

        public Guid GranterPersonId { get; set; }

        public Guid ProxyPersonId { get; set; }

        public ProcurationAuthorityDTO[] Authorities { get; set; } = Array.Empty<ProcurationAuthorityDTO>();
    }
}
