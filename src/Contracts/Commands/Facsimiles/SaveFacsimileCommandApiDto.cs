/*
 * Carries one facsimile-save DTO as a command payload; without arguments, the DTO's Value starts
 * as an empty collection.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Facsimiles;

internal class SaveFacsimileCommandApiDto(SaveFacsimileDTO facsimile) : CommandApiDto
{
    public SaveFacsimileDTO Facsimile { get; } = facsimile;

    public SaveFacsimileCommandApiDto() : this(new() { Value = [] }) { }
}
