/*
 * Wraps one procuration deactivation DTO as a command payload; when no DTO is given, the
 * parameterless constructor uses a default-constructed DeactivateProcurationDTO.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Procurations;

internal class DeactivateProcurationCommandApiDto(DeactivateProcurationDTO deactivateProcuration) : CommandApiDto
{
    public DeactivateProcurationDTO DeactivateProcuration { get; } = deactivateProcuration;

    public DeactivateProcurationCommandApiDto() : this(new DeactivateProcurationDTO()) { }
}
