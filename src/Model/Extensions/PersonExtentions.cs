using System.Collections.ObjectModel;
using System.ComponentModel;
using OrgStructure.Common.Extensions;

namespace OrgStructure.Model.Extensions;

/// <summary>
/// Extensions methods for Person
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class PersonExtentions
{
    /// <summary>
    /// Last name, first name and middle name
    /// </summary>
    public static string GetFullName(this Person self)
    {
        // With only one of the two names present, that name alone is returned.
        if (self.FirstName.IsNullOrEmpty()) return self.LastName;
        if (self.LastName.IsNullOrEmpty()) return self.FirstName;

        // Format is last, first, then middle name when present, e.g. "Smith John Paul".
        return self.MiddleName.IsNullOrEmpty()
            ? $"{self.LastName} {self.FirstName}"
            : $"{self.LastName} {self.FirstName} {self.MiddleName}";
    }

    /// <summary>
    /// Short initials without last name
    /// </summary>
    public static string GetInitials(this Person self)
    {
        // Without a first name no initials are produced, even if a middle name exists.
        if (string.IsNullOrEmpty(self.FirstName))
            return string.Empty;

        var initials =
            $"{self.FirstName[0]}.";

        // E.g. first "John", middle "Paul" gives "J.P.".
        var midInitials = string.IsNullOrEmpty(self.MiddleName) ? string.Empty : $"{self.MiddleName[0]}.";

        return initials + midInitials;
    }

    /// <summary>
    /// Last name with initials
    /// </summary>
    public static string GetLastNameWithInitials(this Person self)
    {
        // Without a last name only the initials are returned, with no stray space.
        if (string.IsNullOrEmpty(self.LastName))
            return self.GetInitials();

        return $"{self.LastName} {self.GetInitials()}";
    }

    /// <summary>
    /// Initials and last name
    /// </summary>
    public static string GetInitialsWithLastName(this Person self)
    {
        if (string.IsNullOrEmpty(self.LastName))
            return self.GetInitials();

        return $"{self.GetInitials()} {self.LastName}";
    }

    /// <summary>
    /// Organizational units of a specific person
    /// </summary>
    /// <param name="skipBottomLevel">Ignore position at lowest level (position in the department)</param>
    public static IReadOnlyList<OrgUnit> GetOperationOrgUnits(this Person self, bool skipBottomLevel = false)
    {
        //Organizational units occupied by a person
        HashSet<OrgUnit> all = [];

        foreach (var appointment in self.GetActiveAppointments())
        {
            all.Add(appointment.StaffPosition.OrgUnit);
        }


        // A person with several positions in one unit yields that unit once.
        if (!skipBottomLevel)
            return new ReadOnlyCollection<OrgUnit>(all.ToList());

        var middle = new HashSet<OrgUnit>();
        foreach (var o in all)
        {
            if (o.Level != OrgUnitLevel.Bottom)
                middle.Add(o);
            else
                middle.UnionWith(o.GetAllParentOrgUnitsWithLevels(OrgUnitLevel.Middle));
        }

        return new ReadOnlyCollection<OrgUnit>(middle.ToList());
    }

    /// <summary>
    /// Organizational units that the person supervises
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetSupervizedOrgUnits(this Person self)
    {
	    var orgUnits = self.GetOperationOrgUnits();
	    var supervized = new List<OrgUnit>();
	    // Only units where this same person holds the appointed chief position count.
	    supervized.AddRange(orgUnits.Where(x => x.Chief?.Appointment != null && x.Chief.Appointment.Person == self));
	    return new ReadOnlyCollection<OrgUnit>(supervized);
    }

    /// <summary>
    /// All staff positions occupied by a person
    /// </summary>
    public static IReadOnlyList<StaffPosition> GetAllStaffPositions(this Person self)
    {
        return new ReadOnlyCollection<StaffPosition>(self.GetActiveAppointments().Select(x => x.StaffPosition)
            .ToList());
    }

    /// <summary>
    /// Fired or wait to dismiss
    /// </summary>
    public static bool IsFired(this Person self)
    {
        // A person with no main appointment counts as fired, even if other appointments remain.
        return self.MainAppointment == null;
    }

    /// <summary>
    /// All active appointments that person have
    /// </summary>
    public static IReadOnlyList<Appointment> GetActiveAppointments(this Person self)
    {
        return new ReadOnlyCollection<Appointment>(self.Appointments.Where(x => x.IsActive()).ToList());
    }
}
