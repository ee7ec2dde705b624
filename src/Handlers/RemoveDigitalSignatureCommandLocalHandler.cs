/*
 * Removes one digital signature from the person who holds it. The handler finds the first person
 * with a signature of the requested id and filters that person's signatures. It returns an
 * organization copy in which only that person is replaced.
 */
using OrgStructure.Contracts.Commands.DigitalSignatures;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Handlers
{
    internal class RemoveDigitalSignatureCommandLocalHandler : CommandLocalHandler<RemoveDigitalSignatureCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public RemoveDigitalSignatureCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(RemoveDigitalSignatureCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            var person = org.Persons.FirstOrDefault(x =>
                x.DigitalSignatures.Any(s => s.Id == request.DigitalSignature.DigitalSignatureId));
            // If no person holds the signature, the loaded organization is returned unchanged.
            if (person is null)
            {
                return org;
            }

            // Every signature with the requested id is dropped from this person. Another person
            // holding the same id keeps theirs.
            var digitalSignatures =
                person.DigitalSignatures.Where(x => x.Id != request.DigitalSignature.DigitalSignatureId).ToArray();

            return org with
            {
                Persons = org.Persons.Select(x =>
                        x.Id != person.Id
                            ? x
                            : person with
                            {
                                DigitalSignatures = digitalSignatures
                            }
                    )
                    .ToArray()
            };
        }
    }
}
