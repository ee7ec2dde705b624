/*
 * Wraps one relation type DTO to create; the parameterless constructor uses a DTO whose Name is an
 * empty string.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.RelationTypes;

internal class CreateRelationTypeCommandApiDto(RelationTypeDTO relationType) : CommandApiDto
{
    public RelationTypeDTO RelationType { get; } = relationType;

    public CreateRelationTypeCommandApiDto() : this(new RelationTypeDTO { Name = string.Empty }) { }
}
