/*
 * Read-only model of a relation type record. It also carries fixed Id constants for built-in
 * types, which other code compares against, such as RelationCollection's check for the
 * supervisor-subordinate type.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class RelationType : IHaveId
{
    public static readonly Guid CeoOrgUnitId = new("35D38042-CCD3-4837-A1B4-D02D3262F236");

    /// <summary>
    /// A record whose TypeId equals this value is built by RelationCollection as a
    /// SubordinationRelation, and only its dependent side is validated.
    /// </summary>
    public static readonly Guid SupervisorSubordinateId = new("D2E33BFC-C708-493B-8DFB-552069F402C1");
    public static readonly Guid AccessReceiverProcurationId = new("3FF90FA5-EEDD-4807-93E6-E2180BE10F5D");
    public static readonly Guid AssistanceId = new("D76172FA-E918-49A7-8126-3489E940E141");
    public static readonly Guid CoordinatorId = new("F7E7A565-E235-4EDB-BDAB-89CB785F9708");
    public static readonly Guid RepresentativeId = new("A74492A3-0ED7-4B54-A6D0-B7DD948A33EA");
    public static readonly Guid RoleEditorId = new("58A6F9BA-37FA-4DB2-A080-E532D7B1315A");
    public static readonly Guid SuccessorId = new("9734F654-8AC0-4EE1-AC1E-FBEADC55DE70");
    public static readonly Guid OrgGroupEditorId = new("B543AD94-2DCF-4278-8068-8C66666286EC");


    private readonly RelationTypeDTO _record;

    internal RelationType(RelationTypeDTO record, IOrgStructure orgStructure)
    {
        _record = record;
        OrgStructure = orgStructure;
    }

    /// <summary>
    /// Internal, so outside the library only Id, Name and Description are visible.
    /// </summary>
    internal IOrgStructure OrgStructure { get; }

    public Guid Id => _record.Id;
    public string Name => _record.Name;
    public string? Description => _record.Description;
}
