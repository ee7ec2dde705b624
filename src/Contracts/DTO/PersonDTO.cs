/*
 * Wire form of one person: identity and login data, names, contacts, personnel numbers, clearance,
 * main appointment, and attached certificates, contracts, signatures, facsimiles, custom
 * properties and security groups.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using Model;

    public record PersonDTO
    {
        /// <summary>
        /// These four arrays are set here and the others by initializers. A DTO that the sender
        /// leaves unfilled then yields empty lists rather than null for them.
        /// </summary>
        public PersonDTO()
        {
            Certificates = Array.Empty<CertificateDTO>();
            EmployeeContracts = Array.Empty<EmployeeContractDTO>();
            DigitalSignatures = Array.Empty<DigitalSignatureDTO>();
            Facsimiles = Array.Empty<FacsimileDTO>();
        }

        public Guid Id { get; set; }

        public string ExternalId { get; set; }

        public string Login { get; set; }

        public Guid? DomainId { get; set; }

        public string DomainLogin { get; set; }

        public string Base64DomainSid { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string AuthEmail { get; set; }

        /// <summary>
        /// Emails, Properties and SecurityGroups default to empty. Locations and Phones have no
        /// default and stay null unless they are set.
        /// </summary>
        public string[] Emails { get; set; } = Array.Empty<string>();

        public string[] Locations { get; set; }

        public string[] Phones { get; set; }

        public string TabelNumber { get; set; }

        public string Snils { get; set; }

        public Gender Gender { get; set; }

        public SecurityClearance SecurityClearance { get; set; }

        public string Base64CardPassCode { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public Guid? MainAppointmentId { get; set; }

        public CertificateDTO[] Certificates { get; set; }
        public EmployeeContractDTO[] EmployeeContracts { get; set; }

        public DigitalSignatureDTO[] DigitalSignatures { get; set; }

        public FacsimileDTO[] Facsimiles { get; set; }

        /// <summary>
        /// The single Facsimile is separate from the Facsimiles array. Setting one does not fill
        /// the other.
        /// </summary>
        [Obsolete("Use Facsimiles instead")]
        public FacsimileDTO Facsimile { get; set; }

        public string AvatarCropETag { get; set; }
        public OrgItemPropertyDTO[] Properties { get; set; } = Array.Empty<OrgItemPropertyDTO>();
        public string[] SecurityGroups { get; set; } = Array.Empty<string>();
    }
}
