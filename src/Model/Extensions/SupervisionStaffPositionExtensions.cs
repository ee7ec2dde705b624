namespace OrgStructure.Model.Extensions;

/// <summary>
/// Extensions methods for supervision staff position
/// </summary>
public static class SupervisionStaffPositionExtensions
{
    /// <summary>
    /// Returns all supervisors of the staffPosition
    /// </summary>
    /// <param name="subordinationType">Type of event to filter the result:
    /// Functional - Functional, hierarchical
    /// Structural - Structural, subordinate to divisional management. Hierarchical only.
    /// All - Both</param>
    public static IReadOnlySet<StaffPosition> GetSupervisors(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
    {
        // Lookups go through the shared subordination cache of the organization.
        var cache = self.OrgStructure.StaffPositions.SubordinationCache;
        // false asks for the full chain of supervisors rather than only direct ones.
        return cache.GetSupervisors(self, subordinationType, false);
    }
    
    /// <summary>
    /// Returns direct supervisors of the staffPosition
    /// </summary>
    /// <param name="subordinationType">Type of event to filter the result:
    /// Functional - Functional, hierarchical
    /// Structural - Structural, subordinate to divisional management. Hierarchical only.
    /// All - Both</param>
    public static IReadOnlySet<StaffPosition> GetDirectSupervisors(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
    {
        var cache = self.OrgStructure.StaffPositions.SubordinationCache;
        // true limits the result to direct supervisors.
        return cache.GetSupervisors(self, subordinationType, true);
    }
}
