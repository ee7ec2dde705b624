/*
 * Staff positions keyed by Id. The collection holds the one SubordinationCache that every
 * position's subordinate queries go through, and offers lookups by Id that tolerate unknown ids.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Model;

public class StaffPositionCollection : BaseCollection<StaffPosition, StaffPositionDTO>
{
    internal readonly SubordinationCache SubordinationCache = new SubordinationCache();


    internal StaffPositionCollection(IReadOnlyList<StaffPositionDTO> records, IOrgStructure orgStructure) :
        base(records, orgStructure, x => new StaffPosition(x, orgStructure), x => x.Id)
    {
    }


    public StaffPosition? FindStaffPosition(Guid staffPositionId) => GetOrDefault(staffPositionId);
    public IReadOnlyCollection<StaffPosition> FindSubordinates(Guid staffPositionId)
    {
        // An unknown id gives an empty array rather than an exception; the query is the non-direct
        // one and covers all subordination types.
        IReadOnlyCollection<StaffPosition>? subordinates = GetOrDefault(staffPositionId)?.GetSubordinates();
        return subordinates ?? Array.Empty<StaffPosition>();
    }

    public IReadOnlyCollection<StaffPosition> FindSupervisors(Guid staffPositionId)
    {
        IReadOnlyCollection<StaffPosition>? supervisors = GetOrDefault(staffPositionId)?.GetSupervisors();
        return supervisors ?? Array.Empty<StaffPosition>();
    }
}
