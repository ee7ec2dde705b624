using System.ComponentModel;

namespace OrgStructure.Model.Extensions;

/// <summary>
/// Extensions methods for StaffPosition
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class StaffPositionExtentions
{
    /// <summary>
    /// Current substitutor 
    /// </summary>
    public static List<Person> GetSubstitutes(this StaffPosition self)
    {
        // Only substitutions that are current for this position's Id are returned.
        return self.OrgStructure.Substitutions.GetActualForStaffPosition(self.Id).Select(x => x.Person).ToList();
    }

    /// <summary>
    /// Person who works in the position
    /// </summary>
    public static Person? GetAppointedPerson(this StaffPosition self)
    {
        return self.Appointment?.Person;
    }

    /// <summary>
    /// Returns organizational unit of the Middle or Top level closes to the position
    /// </summary>
    public static OrgUnit GetHiLevelOrgUnit(this StaffPosition self)
    {
        var org = self.OrgUnit;
        while (org.Level == OrgUnitLevel.Bottom)
        {
            // Every Bottom unit is expected to have a parent; the walk stops at the first
            // non-Bottom unit.
            org = org.ParentOrgUnit!;
        }

        return org;
    }

    /// <summary>
    /// Get Staff Positions that can act as secretaries for this position
    /// </summary>
    public static List<StaffPosition> GetSecretaries(this StaffPosition self)
    {
        // Secretaries must be flagged as secretary relations and currently occupied.
        return self.SubordinateRelations
            .Where(x => x.IsSecretary)
            .Where(x => x.SubordinatedStaffPosition != null)
            .Select(x => x.SubordinatedStaffPosition!)
            .Where(x => x.Appointment != null)
            .ToList();
    }
}
