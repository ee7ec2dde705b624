/*
 * Collects new substitution DTOs into a settable list for a create command; parameterless
 * construction starts with an empty list.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Substitutions;

internal class CreateSubstitutionsCommandApiDto : CommandApiDto
{
    public CreateSubstitutionsCommandApiDto(IEnumerable<NewSubstitutionDTO> newSubstitutions)
    {
        // ToList copies the sequence, so later changes to the caller's collection do not appear
        // here.
        NewSubstitutions = newSubstitutions.ToList();
    }

    public List<NewSubstitutionDTO> NewSubstitutions { get; set; }

    public CreateSubstitutionsCommandApiDto() : this(Array.Empty<NewSubstitutionDTO>()) { }
}
