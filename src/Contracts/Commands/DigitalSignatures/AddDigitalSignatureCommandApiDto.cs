/*
 * Wraps one new digital signature DTO as a command payload; the parameterless constructor uses a
 * placeholder DTO whose SerialNumber is an empty string.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.DigitalSignatures;

internal class AddDigitalSignatureCommandApiDto(NewDigitalSignatureDTO digitalSignature) : CommandApiDto
{
    public NewDigitalSignatureDTO DigitalSignature { get; } = digitalSignature;

    public AddDigitalSignatureCommandApiDto() : this(new NewDigitalSignatureDTO { SerialNumber = string.Empty }) { }
}
