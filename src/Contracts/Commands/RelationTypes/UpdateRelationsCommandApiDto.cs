/*
 * Wraps one relation modification DTO as an update command; the parameterless constructor uses a
 * default-constructed RelationModificationDTO.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.RelationTypes;

internal class UpdateRelationsCommandApiDto(RelationModificationDTO modification) : CommandApiDto
{
    public RelationModificationDTO Modification { get; } = modification;

    public UpdateRelationsCommandApiDto() : this(new RelationModificationDTO()) { }
}
