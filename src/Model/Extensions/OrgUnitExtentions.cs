#pragma warning disable CS1591

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model.Extensions;

/// <summary>
/// Extension methods for OrgUnit
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class OrgUnitExtentions
{
    /// <summary>
    /// Returns the display name of the unit, including the name of its branch if it is not in it
    /// </summary>
    public static string GetFullNameWithOrganization(this OrgUnit self)
    {
        //Если дошли до корня, то вернем имя корневого узла
        if (self.RootOrgUnit == null)
            return self.GetFullName();

        // A unit of type Organization, any unit whose root has no Organization children, and a unit
        // with no Organization ancestor get no suffix.
        if (self.Type == OrgUnitType.Organization || !self.RootOrgUnit.ChildOrgUnits.Any(x => x.Type == OrgUnitType.Organization)
            || self.GetOrganizationOrgUnit() is not { } organization)
            return self.GetFullName();

        return self.GetFullName() + ", " + organization
            .DisplayName;
    }

    /// <summary>
    /// Returns the display name of the unit and adds the name of the parent unit to it
    /// </summary>
    public static string GetFullName(this OrgUnit self)
    {
        if (self.Level != OrgUnitLevel.Bottom)
            return self.DisplayName;

        // Bottom units are prefixed with their nearest Middle or Top ancestor, e.g. "Finance,
        // Payroll group".
        return $"{self.GetHiLevelOrgUnit().DisplayName}, {self.DisplayName}";
    }

    /// <summary>
    /// Returns a human-readable display of the unit type, as specified in the configuration
    /// </summary>
    public static string GetTypeDisplayString(this OrgUnit self)
    {
        // Falls back to the raw type string when the configuration has no display text for it.
        return self.OrgStructure.Config.DisplayStringByOrgUnitType.GetValueOrDefault(self.Type) ??
               self.Type;
    }

    /// <summary>
    /// Whether the domain is middle or lower level
    /// </summary>
    public static bool IsMiddleOrBottom(this OrgUnit self)
    {
        return self.Level is OrgUnitLevel.Middle or OrgUnitLevel.Bottom;
    }

    /// <summary>
    /// All child units with all nesting levels
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetAllChildOrgUnits(this OrgUnit self)
    {
        var result = new List<OrgUnit>();
        // Passing every level makes the level filter accept all descendants.
        CollectChildOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);
        return new ReadOnlyCollection<OrgUnit>(result);
    }

    /// <summary>
    /// All child units at all nesting levels with specified levels
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetAllChildOrgUnitsWithLevels(this OrgUnit self, params OrgUnitLevel[] levels)
    {
        var result = new List<OrgUnit>();
        CollectChildOrgUnits(self, result, levels);
        return new ReadOnlyCollection<OrgUnit>(result);
    }

    /// <summary>
    /// All parent units with all nesting levels
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetAllParentOrgUnits(this OrgUnit self)
    {
        var result = new List<OrgUnit>();
        CollectParentOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);
        return new ReadOnlyCollection<OrgUnit>(result);
    }

    /// <summary>
    /// Returns an enterprise unit, wherein the unit is located
    /// </summary>
    public static OrgUnit? GetOrganizationOrgUnit(this OrgUnit self)
    {
        if (self.Level == OrgUnitLevel.Root)
            return self;

        var result = new List<OrgUnit>();
        CollectParentOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);
        // The Root-level case is handled above; for any other unit, null if no ancestor has type
        // Organization.
        return result.FirstOrDefault(x => x.Type == OrgUnitType.Organization);
    }

    /// <summary>
    /// Returns the nearest middle or top level unit from the current unit upwards
    /// </summary>
    public static OrgUnit GetHiLevelOrgUnit(this OrgUnit self)
    {
        // Non-Bottom units are their own high-level unit.
        if (self.Level != OrgUnitLevel.Bottom)
            return self;

        var org = self;
        while (org.Level == OrgUnitLevel.Bottom)
        {
            // Assumes every Bottom unit has a parent; a Bottom unit without a parent would
            // dereference null here.
            org = org.ParentOrgUnit!;
        }

        return org;
    }

    /// <summary>
    /// All parent units with all nesting levels with specified levels
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetAllParentOrgUnitsWithLevels(this OrgUnit self, params OrgUnitLevel[] levels)
    {
        var result = new List<OrgUnit>();
        CollectParentOrgUnits(self, result, levels);
        return new ReadOnlyCollection<OrgUnit>(result);
    }

    /// <summary>
    /// All dependent positions in all nested units
    /// </summary>
    public static IReadOnlyList<StaffPosition> GetAllStaffPositions(this OrgUnit self, bool excludeNonAppointed = true)
    {
        var allOrgUnits = self.GetAllChildOrgUnits().ToList();
        // The unit itself is added after its descendants, so its own positions come last.
        allOrgUnits.Add(self);

        var result = new List<StaffPosition>();

        foreach (var org in allOrgUnits)
        {
            // Without the filter, vacant positions are included too.
            if (!excludeNonAppointed)
            {
                result.AddRange(org.StaffPositions);
                continue;
            }

            foreach (var sp in org.StaffPositions)
            {
                if (sp.Appointment != null)
                    result.Add(sp);
            }
        }

        return new ReadOnlyCollection<StaffPosition>(result);
    }

    /// <summary>
    /// All active appointments in all nested units
    /// </summary>
    public static IReadOnlyList<Appointment> GetAllAppointments(this OrgUnit self)
    {
        var allOrgUnits = self.GetAllChildOrgUnits().ToList();
        allOrgUnits.Add(self);

        //занятые должности
        var result = new List<Appointment>();

        foreach (var org in allOrgUnits)
        {
            foreach (var sp in org.StaffPositions)
            {
                if (sp.Appointment != null)
                    result.Add(sp.Appointment);
            }
        }

        return new ReadOnlyCollection<Appointment>(result);
    }
    /// <summary>
    /// All people appoined in all nested units
    /// </summary>
    public static IReadOnlyList<Person> GetAllPersons(this OrgUnit self, bool orderByFullName = true)
    {
        // A person holding several positions is listed once because of the set.
        HashSet<Person> known = [];

        var all = self.GetAllStaffPositions().Where(x => x.Appointment != null)
            .Select(x => x.Appointment!.Person);
        foreach (var x in all)
            known.Add(x);

        if (orderByFullName)
        {
            var result = new List<Person>();
            result.AddRange(known.OrderBy(x => x.GetFullName()));
            return new ReadOnlyCollection<Person>(result);
        }

        {
            var count = known.Count;
            var result = new List<Person>(count);
            // SetCount sizes the list up front so the span can be filled directly; the count must
            // match the set size exactly.
            CollectionsMarshal.SetCount(result, count);
            var span = CollectionsMarshal.AsSpan(result);
            var index = 0;
            foreach (var person in known)
            {
                span[index] = person;
                index++;
            }

            return new ReadOnlyCollection<Person>(result);
        }
    }

    /// <summary>
    /// All persons appointed to positions in direct unti
    /// </summary>
    public static IReadOnlyList<Person> GetPersons(this OrgUnit self, bool orderByFullName = true)
    {
        // A person holding several positions is listed once because of the set.
        HashSet<Person> known = [];

        var all = self.StaffPositions.Where(x => x.Appointment != null)
            .Select(x => x.Appointment!.Person);
        foreach (var x in all)
            known.Add(x);

        var result = new List<Person>();
        result.AddRange(orderByFullName ? known.OrderBy(x => x.GetFullName()) : known);
        return new ReadOnlyCollection<Person>(result);
    }

    /// <summary>
    /// All positions that depends from the head position
    /// </summary>
    public static IReadOnlyList<StaffPosition> GetDepuityChiefs(this OrgUnit self)
    {
        // Without a chief, the unit's managers stand in as the deputies.
        if (self.Chief == null)
            return self.Managers;

        return new ReadOnlyCollection<StaffPosition>(self.Chief
            .SubordinateRelations.Where(x => x.SubordinatedStaffPosition != null)
            .Select(x => x.SubordinatedStaffPosition!)
            .ToList());
    }

    private static void CollectChildOrgUnits(OrgUnit parent, List<OrgUnit> all, OrgUnitLevel[] levels)
    {
        foreach (var child in parent.ChildOrgUnits)
        {
            // Recursion happens before the parent's child is added, so deeper units appear before
            // their parents in the result.
            CollectChildOrgUnits(child, all, levels);
            // Skips a unit already collected, so the same unit is not listed twice.
            if (all.Contains(child))
                continue;

            if (levels.Contains(child.Level))
                all.Add(child);
        }
    }

    private static void CollectParentOrgUnits(OrgUnit child, List<OrgUnit> all, OrgUnitLevel[] levels)
    {
        var org = child.ParentOrgUnit;
        if (org == null)
            return;
        // Ancestors are listed nearest first; a level outside the filter is skipped but the walk
        // still continues upward.
        if (!all.Contains(org) && levels.Contains(org.Level))
            all.Add(org);

        CollectParentOrgUnits(org, all, levels);
    }

    /// <summary>
    /// All direct supervisors
    /// </summary>
    public static IReadOnlyCollection<StaffPosition> GetSupervisors(this OrgUnit self, SubordinationType subordinationType = SubordinationType.All)
    {
        var all = new HashSet<StaffPosition>();
        CollectSupervisors(self, subordinationType, all);
        // Vacant supervisor positions are dropped from the result.
        return new ReadOnlyCollection<StaffPosition>(all.Where(x => x.Appointment != null).ToList());
    }

    private static void CollectSupervisors(this OrgUnit self, SubordinationType subordinationType, HashSet<StaffPosition> supervisors)
    {
        var all = new HashSet<StaffPosition>();

        if (subordinationType.HasFlag(SubordinationType.Functional))
        {
            foreach (var supervisor in self.GetSupervisorsFromRelations())
                all.Add(supervisor);
        }

        // Structural supervisors are taken only when the unit has a chief; ancestor managers are
        // then added too.
        if (subordinationType.HasFlag(SubordinationType.Structural) && self.Chief != null)
        {
            all.Add(self.Chief);
            foreach (var sp in self.GetAllParentOrgUnits().SelectMany(x => x.Managers))
                all.Add(sp);
        }

        foreach (var s in all)
            supervisors.Add(s);
    }

    private static HashSet<StaffPosition> GetSupervisorsFromRelations(this OrgUnit self)
    {
        var supervisors = new HashSet<StaffPosition>();

        foreach (var relation in self.ChiefRelations)
            supervisors.Add(relation.StaffPosition);

        //если это не головна structna одиниця, беремо ще головну посаду-у батьківських структ. одиниць
        foreach (var relation in self.GetAllParentOrgUnits().SelectMany(x => x.ChiefRelations))
            supervisors.Add(relation.StaffPosition);

        return supervisors;
    }
}
