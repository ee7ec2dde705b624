/*
 * Converts between the domain model (org groups and their components, relation types, persons and
 * their certificates, contracts, signatures and facsimiles, appointments, staff positions,
 * vacations) and the flat DTO contracts. Most methods go from model to DTO, and two go from DTO to
 * model. Nested collections are mapped by calling the matching ToDTO overload on each element.
 * References to other entities are reduced to their Ids. A group component's query is kept in
 * parsed form in the model and as text in the DTO.
 */
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;
using OrgStructure.Model.OrgGroups;
using Salazki.SearchEngine;

namespace OrgStructure.Extensions
{
    internal static class DTOExtensions
    {
        /// <summary>
        /// Builds the group through the OrgGroup constructor, passing the owning structure along
        /// with the DTO.
        /// </summary>
        public static OrgGroup FromDTO(this OrgGroupDTO orgGroupDTO, IOrgStructure org)
        {
            return new OrgGroup(orgGroupDTO, org);
        }

        /// <summary>
        /// Each component goes through the OrgGroupComponent overload, so every query is written
        /// back as text; AvailableComponentTypes is assigned directly.
        /// </summary>
        public static OrgGroupDTO ToDTO(this OrgGroup orgGroup)
        {
            return new OrgGroupDTO
            {
                Id = orgGroup.Id,
                Name = orgGroup.Name,
                Description = orgGroup.Description,
                Components = orgGroup.Components.Select(c => c.ToDTO()).ToArray(),
                IsDeleted = orgGroup.IsDeleted,
                Type = orgGroup.Type,
                AvailableComponentTypes = orgGroup.AvailableComponentTypes
            };
        }

        public static RelationTypeDTO ToDTO(this RelationType relationType)
        {
            return new RelationTypeDTO
            {
                Id = relationType.Id,
                Name = relationType.Name,
                Description = relationType.Description,
            };
        }


        /// <summary>
        /// When Query.Parse returns null for the text, the component gets Query.AllwaysQuery
        /// instead, so a component built here never carries a null query.
        /// </summary>
        public static OrgGroupComponent FromDTO(this OrgGroupComponentDTO orgGroupComponentDTO)
        {
            return new OrgGroupComponent
            {
                Type = orgGroupComponentDTO.Type,
                Query = Query.Parse(orgGroupComponentDTO.Query) ?? Query.AllwaysQuery,
            };
        }

        /// <summary>
        /// Query must be non-null here because ToString is called on it; components built by
        /// FromDTO meet this through the AllwaysQuery fallback.
        /// </summary>
        public static OrgGroupComponentDTO ToDTO(this OrgGroupComponent orgGroupComponent)
        {
            return new OrgGroupComponentDTO
            {
                Type = orgGroupComponent.Type,
                Query = orgGroupComponent.Query.ToString(),
            };
        }


        public static PersonDTO ToDTO(this OrgStructure.Model.Person person)
        {
            // DomainSid and CardPassCode become Base64 strings, and a missing value stays null.
            // AvatarCropETag is always null in this mapping. Certificates, contracts, signatures
            // and facsimiles turn a null collection into an empty array. Emails, Locations and
            // Phones are enumerated without a null check. The main appointment is reduced to its
            // Id, or null when there is none.
            return new PersonDTO
            {
                Id = person.Id,
                ExternalId = person.ExternalId,
                Base64DomainSid = person.DomainSid == null ? null : Convert.ToBase64String(person.DomainSid.Value),
                Login = person.Login,
                DomainId = person.DomainId,
                DomainLogin = person.DomainLogin,
                AvatarCropETag = null,
                FirstName = person.FirstName,
                MiddleName = person.MiddleName,
                LastName = person.LastName,
                Email = person.Email,
                AuthEmail = person.AuthEmail,
                Emails = person.Emails.ToArray(),
                TabelNumber = person.TabelNumber,
                Snils = person.Snils,
                Gender = person.Gender,
                SecurityClearance = person.SecurityClearance,
                Base64CardPassCode = person.CardPassCode == null ? null : Convert.ToBase64String(person.CardPassCode),
                DateOfBirth = person.DateOfBirth,
                Locations = person.Locations.ToArray(),
                Phones = person.Phones.ToArray(),
                MainAppointmentId = person.MainAppointment?.Id,
                Certificates = person.Certificates?.Select(x => x.ToDTO()).ToArray() ?? Array.Empty<CertificateDTO>(),
                EmployeeContracts = person.EmployeeContracts?.Select(x => x.ToDTO()).ToArray() ?? Array.Empty<EmployeeContractDTO>(),
                DigitalSignatures = person.DigitalSignatures?.Select(x => x.ToDTO()).ToArray() ?? Array.Empty<DigitalSignatureDTO>(),
                Facsimiles = person.Facsimiles?.Select(x => x.ToDTO()).ToArray() ?? Array.Empty<FacsimileDTO>(),
            };
        }

        /// <summary>
        /// Copies the certificate fields one to one.
        /// </summary>
        public static CertificateDTO ToDTO(this Certificate cert)
        {
            return new CertificateDTO
            {
                Number = cert.Number,
                Type = cert.Type,
                IssueDate = cert.IssueDate,
                ExpirationDate = cert.ExpirationDate,
            };
        }

        /// <summary>
        /// PersonId comes from the person of the contract's first appointment. First() throws when
        /// the contract has no appointments, so a contract needs at least one appointment before it
        /// is converted.
        /// </summary>
        public static EmployeeContractDTO ToDTO(this EmployeeContract contract)
        {
            return new EmployeeContractDTO
            {
                Id = contract.Id,
                ExternalId = contract.ExternalId,
                Number = contract.Number,
                Date = contract.Date,
                EndDate = contract.EndDate,
                PersonId = contract.Appointments.First().Person.Id,
                IsEdmsAccepted = contract.IsEdmsAccepted
            };
        }

        /// <summary>
        /// OrganizationId is null when the signature has no organization.
        /// </summary>
        public static DigitalSignatureDTO ToDTO(this DigitalSignature record)
        {
            return new DigitalSignatureDTO
            {
                Id = record.Id,
                SerialNumber = record.SerialNumber,
                ValidFromDate = record.ValidFromDate,
                ValidToDate = record.ValidToDate,
                CertificateOwner = record.CertificateOwner,
                OrganizationId = record.Organization?.Id
            };
        }


        /// <summary>
        /// Copies every facsimile field, including the text, the value and the layout numbers.
        /// </summary>
        public static FacsimileDTO ToDTO(this Facsimile record)
        {
            return new FacsimileDTO
            {
                ValueType = record.ValueType,
                ValueText = record.ValueText,
                Value = record.Value,
                Width = record.Width,
                Height = record.Height,
                Baseline = record.Baseline,
            };
        }

        /// <summary>
        /// EmployeeContractId is found by searching the person's contracts for one whose
        /// appointments include this appointment's Id. The first match wins, and the result is null
        /// when none matches. Person, StaffPosition and Person.EmployeeContracts must all be
        /// non-null.
        /// </summary>
        public static AppointmentDTO ToDTO(this OrgStructure.Model.Appointment self) =>
            new AppointmentDTO
            {
                Id = self.Id,
                ExternalId = self.ExternalId,
                PersonId = self.Person.Id,
                StaffPositionId = self.StaffPosition.Id,
                From = self.From,
                To = self.To,
                TabelNumber = self.TabelNumber,
                Type = self.Type,
                IsLongHours = self.IsLongHours,
                EmployeeContractId = self.Person.EmployeeContracts.FirstOrDefault(x => x.Appointments.Any(a => a.Id == self.Id))?.Id,
            };

        /// <summary>
        /// The org unit is reduced to its Id, and the responsibilities are enumerated into a new
        /// array.
        /// </summary>
        public static StaffPositionDTO ToDTO(this OrgStructure.Model.StaffPosition self) =>
            new StaffPositionDTO
            {
                Id = self.Id,
                ExternalId = self.ExternalId,
                PostName = self.PostName,
                ShortPostName = self.ShortPostName,
                Type = self.Type,
                Category = self.Category,
                OrgUnitId = self.OrgUnit.Id,
                IsManager = self.IsManager,
                IsChief = self.IsChief,
                Responsibilities = self.Responsibilities.ToArray()
            };

        /// <summary>
        /// The person is reduced to its Id, and the state is copied as is.
        /// </summary>
        public static VacationDTO ToDTO(this OrgStructure.Model.Vacation self) =>
            new VacationDTO
            {
                Id = self.Id,
                From = self.From,
                To = self.To,
                PersonId = self.Person.Id,
                State = self.State
            };
    }
}
