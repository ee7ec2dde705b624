/*
 * Adds the requested substitutions to the organization. The current organization is loaded from
 * the executor, and each incoming item is copied field by field into a SubstitutionDTO. The
 * handler returns a copy of the organization with these new entries appended after the existing
 * ones.
 */
using OrgStructure.Contracts.Commands.Substitutions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class CreateSubstitutionCommandLocalHandler : CommandLocalHandler<CreateSubstitutionsCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public CreateSubstitutionCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(CreateSubstitutionsCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            var newSubstitutions = request.NewSubstitutions.Select(x =>
                    new SubstitutionDTO {
                        Id = x.SubstitutionId,
                        PersonId = x.PersonId,
                        AppointmentId = x.AppointmentId,
                        From = x.From,
                        To = x.To,
                        OrderNumber = x.OrderNumber,
                        Reason = x.Reason,
                        CreatorPersonId = x.CreatorPersonId,
                        BatchId = x.BatchId
                    })
                .ToList();

            // Existing substitutions keep their order, and new ones follow in request order. Ids
            // are not checked for duplicates, so a repeated SubstitutionId produces two entries.
            return org with { Substitutions = [..org.Substitutions, ..newSubstitutions] };
        }
    }
}
