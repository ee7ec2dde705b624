/*
 * Represents a functional link from a principal staff position to either a dependent org unit or a
 * dependent staff position, with a secretary flag read lazily from the record's JSON properties.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;

using Newtonsoft.Json;

namespace OrgStructure.Model;

public sealed class SubordinationRelation : Relation
{
    readonly Lazy<bool> _isSecretary;

    internal SubordinationRelation(RelationDTO record, IOrgStructure orgStructure) : base(record, orgStructure)
        => _isSecretary = new(ExtractIsSecretary);

    public StaffPosition StaffPosition
        => (StaffPosition)Principal;
    public OrgUnit? SubordinatedOrgUnit
        => Dependent as OrgUnit;
    public StaffPosition? SubordinatedStaffPosition
        => Dependent as StaffPosition;
    public bool IsSecretary
        => _isSecretary.Value;


    /// <summary>
    /// Only position-to-position links can be secretary links, and a missing properties string or
    /// IsSecretary field gives false; parsing happens once, on first access.
    /// </summary>
    bool ExtractIsSecretary()
    {
        if (SubordinatedStaffPosition is null)
            return false;

        if (_record.Properties is null)
            return false;

        return JsonConvert.DeserializeObject<Properties>(_record.Properties)?.IsSecretary ?? false;
    }

    public class Properties
    {
        public bool? IsSecretary { get; init; }
    }
}
