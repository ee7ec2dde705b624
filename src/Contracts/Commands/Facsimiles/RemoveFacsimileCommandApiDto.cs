/*
 * Carries one facsimile-removal DTO as a command payload; the parameterless constructor uses a DTO
 * whose PersonId is Guid.Empty.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Facsimiles;

internal class RemoveFacsimileCommandApiDto(RemoveFacsimileDTO facsimile) : CommandApiDto
{
    public RemoveFacsimileDTO Facsimile { get; } = facsimile;

    public RemoveFacsimileCommandApiDto() : this(new RemoveFacsimileDTO { PersonId = Guid.Empty }) { }
}
