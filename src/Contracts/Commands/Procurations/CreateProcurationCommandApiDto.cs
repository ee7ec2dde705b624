/*
 * Wraps a new procuration DTO, which an object initializer can replace because the property is
 * init-only; by default, Number is "0".
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Procurations;

internal class CreateProcurationCommandApiDto(NewProcurationDTO newProcuration) : CommandApiDto
{
    public NewProcurationDTO NewProcuration { get; init; } = newProcuration;

    public CreateProcurationCommandApiDto() : this(new NewProcurationDTO { Number = "0" }) { }
}
