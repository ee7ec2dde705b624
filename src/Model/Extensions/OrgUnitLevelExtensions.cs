#pragma warning disable CS1591


namespace OrgStructure.Model.Extensions;

public static class OrgUnitLevelExtensions{
    /// <summary>
    /// Returns true if level placed higher then target level
    /// </summary>
    public static bool IsHigherThan(this OrgUnitLevel level, OrgUnitLevel target)
    {
         // Relies on the enum order running from highest to lowest, so a smaller value means a
         // higher level.
         return (int) level < (int) target;
    }

    /// <summary>
    /// Returns true if level placed lower then target level
    /// </summary>
    public static bool IsLowerThan(this OrgUnitLevel level, OrgUnitLevel target)
    {
        // Same ordering rule: a larger value means a lower level.
        return (int) level > (int) target;
    }
}
