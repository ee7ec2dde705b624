/*
 * Carries substitution removal DTOs; the list passed in is stored as given, not copied, and the
 * parameterless constructor makes it empty.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Substitutions;

internal class RemoveSubstitutionsCommandApiDto(
    List<RemoveSubstitutionDTO> removeSubstitutions) : CommandApiDto
{
    public List<RemoveSubstitutionDTO> RemoveSubstitutions { get; } = removeSubstitutions;

    public RemoveSubstitutionsCommandApiDto() : this([]) { }
}
