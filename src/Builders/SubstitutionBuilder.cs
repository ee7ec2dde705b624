/*
 * Creates a Substitution for every substitution record in the bundle, resolving its person and
 * appointment through org, and replaces org.Substitutions with the result. People and appointments
 * must therefore be built before this runs.
 */
using System.Collections.Generic;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
internal class SubstitutionBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        List<Substitution> substitutions = [];

        foreach (SubstitutionDTO substitutionDTO in bundle.Substitutions)
        {
            // No record is skipped here: the person and the appointment are taken straight from
            // the lookups without any null check.
            Substitution substitution = new Substitution
            {
                Id = substitutionDTO.Id,
                Organization = org,
                Person = org.People[substitutionDTO.PersonId],
                Appointment = org.Appointments[substitutionDTO.AppointmentId],
                From = substitutionDTO.From,
                To = substitutionDTO.To,
                OrderNumber = substitutionDTO.OrderNumber,
                Reason = substitutionDTO.Reason,
                CreatorPersonId = substitutionDTO.CreatorPersonId,
                BatchId = substitutionDTO.BatchId,
                CanAccessSecurityClassificationDocuments = substitutionDTO.CanAccessSecurityClassificationDocuments
            };

            substitutions.Add(substitution);
        }

        org.Substitutions = new SubstitutionCollection(substitutions, org);
    }
}
}
