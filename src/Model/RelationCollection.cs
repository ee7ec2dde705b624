/*
 * Builds relation models from records and chooses the class by relation type. The
 * supervisor-subordinate type always becomes a SubordinationRelation. Types registered in the
 * configuration become their registered class, filled from the record's JSON properties. All other
 * types stay plain Relation. IsValidRecord applies the same three-way choice to judge a record.
 */
using Newtonsoft.Json;
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.Commands.RelationTypes;

namespace OrgStructure.Model;

public sealed class RelationCollection : BaseCollection<Relation, RelationDTO>
{
    internal RelationCollection(IReadOnlyList<RelationDTO> records, IOrgStructure orgStructure)
        : base(records, orgStructure, x => BuildModel(orgStructure.Config, x, orgStructure), x => x.Id)
    {
    }


    public async Task Update(RelationModificationDTO relationType, CancellationToken ct = default)
    {
        IOrgStructureExecutor executor = OrgStructure.GetExecutorFactory();
        var updateRelationsCommand = new UpdateRelationsCommandApiDto(relationType);
        await executor.ExecuteCommand(updateRelationsCommand, ct);
    }


    private static Relation BuildModel(OrgStructureOptions config, RelationDTO record, IOrgStructure orgStructure)
    {
        // Special case for CR_00052021: subordination relation type could be overriden by custom settings.
        if (record.TypeId == RelationType.SupervisorSubordinateId)
        {
            return new SubordinationRelation(record, orgStructure);
        }

        var isBuilderFound = config.RegisteredRelationsById.TryGetValue(record.TypeId, out Type? modelType);
        if (!isBuilderFound)
        {
            return new Relation(record, orgStructure);
        }

        // The registered type must derive from Relation and have a constructor that takes the
        // record and the org structure, otherwise the creation or the cast throws.
        Relation newRelation = (Relation)Activator.CreateInstance(modelType!, args: [record, orgStructure])!;
        // Blank properties become an empty object, so no members are set; Reuse fills existing
        // nested objects and collections in place instead of replacing them.
        JsonConvert.PopulateObject(
            string.IsNullOrWhiteSpace(record.Properties) ? "{}" : record.Properties,
            newRelation,
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Reuse }
        );
        return newRelation;
    }
    
    protected override bool IsValidRecord(RelationDTO record)
    {
        // Special case for CR_00052021: subordination relation type could be overriden by custom settings.
        if (record.TypeId == RelationType.SupervisorSubordinateId)
        {
            // Only the dependent side is checked, against org units and staff positions; the
            // principal is not checked.
            return OrgStructure.OrgUnits.Contains(record.DependentId) || OrgStructure.StaffPositions.Contains(record.DependentId);
        }

        var isBuilderFound = OrgStructure.Config.RegisteredRelationsById.TryGetValue(record.TypeId, out Type? modelType);
        if (!isBuilderFound)
        {
            return true;
        }

        try
        {
            // The result is discarded: this only tests that the JSON fits the registered type.
            // Only JsonException marks the record invalid; other exceptions propagate.
            JsonConvert.DeserializeObject(
                string.IsNullOrWhiteSpace(record.Properties) ? "{}" : record.Properties!,
                modelType!
            );
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }
}
