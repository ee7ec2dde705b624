/*
 * Command payload carrying a RemoveDigitalSignatureDTO; the parameterless constructor fills
 * DigitalSignature with a new empty DTO.
 */
namespace OrgStructure.Contracts.Commands.DigitalSignatures;

using OrgStructure.Contracts.DTO;

internal class RemoveDigitalSignatureCommandApiDto : CommandApiDto
{
    public RemoveDigitalSignatureCommandApiDto(
        RemoveDigitalSignatureDTO digitalSignature)
    {
        DigitalSignature = digitalSignature;
    }

    public RemoveDigitalSignatureDTO DigitalSignature { get; }

    public RemoveDigitalSignatureCommandApiDto()
        : this(new RemoveDigitalSignatureDTO())
    {
    }
}
