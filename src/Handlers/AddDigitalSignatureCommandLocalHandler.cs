/*
 * Returns a copy of the loaded organization in which the requested person gains a new digital
 * signature, built field by field from the request.
 */
using OrgStructure.Contracts.Commands.DigitalSignatures;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers;

internal class AddDigitalSignatureCommandLocalHandler : CommandLocalHandler<AddDigitalSignatureCommandApiDto>
{
    private IOrgStructureExecutor _executor;

    public AddDigitalSignatureCommandLocalHandler(IOrgStructureExecutor executor)
    {
        _executor = executor;
    }

    public override async Task<OrganizationDTO> ExecuteAsync(AddDigitalSignatureCommandApiDto request, CancellationToken ct)
    {
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);
        // First throws InvalidOperationException if no person has the requested PersonId.
        var person = org.Persons.First(x => x.Id == request.DigitalSignature.PersonId);
        var digitalSignatures = person.DigitalSignatures.ToList();
        // A signature whose Id already exists is added again beside it.
        digitalSignatures.Add(new DigitalSignatureDTO()
        {
            Id = request.DigitalSignature.Id,
            SerialNumber = request.DigitalSignature.SerialNumber,
            ValidFromDate = request.DigitalSignature.ValidFromDate,
            ValidToDate = request.DigitalSignature.ValidToDate,
            CertificateOwner = request.DigitalSignature.CertificateOwner,
            OrganizationId = request.DigitalSignature.OrganizationId,
        });
        // Persons are rebuilt by id, so only the matching person is replaced, by a copy holding
        // the extended signature array.
        return org with {
            Persons = org.Persons.Select(x =>
                x.Id == person.Id ? person with { DigitalSignatures = digitalSignatures.ToArray() } : x).ToArray()
        };
    }
}
