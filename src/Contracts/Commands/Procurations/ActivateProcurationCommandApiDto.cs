/*
 * Wraps one procuration activation DTO as a command payload; the parameterless constructor uses a
 * default-constructed ActivateProcurationDTO.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Procurations;

internal class ActivateProcurationCommandApiDto(ActivateProcurationDTO activateProcuration) : CommandApiDto
{
    public ActivateProcurationDTO ActivateProcuration { get; } = activateProcuration;

    public ActivateProcurationCommandApiDto() : this(new ActivateProcurationDTO()) { }
}
