/*
 * Holds relation types keyed by Id. Create only sends a create command through the executor; it
 * does not add the new type to this loaded collection, so the collection keeps only the types it
 * was built from.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.Commands.RelationTypes;

namespace OrgStructure.Model;

public sealed class RelationTypeCollection : BaseCollection<RelationType, RelationTypeDTO>
{
    public async Task Create(RelationTypeDTO relationType, CancellationToken ct = default)
    {
        IOrgStructureExecutor executor = OrgStructure.GetExecutorFactory();
        var createRelationTypeCommand = new CreateRelationTypeCommandApiDto(relationType);
        await executor.ExecuteCommand(createRelationTypeCommand, ct);
    }


    internal RelationTypeCollection(IReadOnlyList<RelationTypeDTO> records, IOrgStructure orgStructure)
        : base(records, orgStructure, x => new RelationType(x, orgStructure), x => x.Id)
    {
    }
}
