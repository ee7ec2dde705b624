/*
 * Extension methods over the organization model: formatting a person's name and initials, finding
 * a person's org units and staff positions from their active appointments, walking a staff
 * position up past bottom-level units, and checking whether a substitution covers today. The
 * person queries GetOperationOrgUnits, GetSupervizedOrgUnits and GetAllStaffPositions start from
 * GetActiveAppointments, so appointments that are not active never count. Subordinate and
 * supervisor lookups hold no logic of their own. They forward to the organization's
 * SubordinationCache, passing true for the Direct variants and false for the others.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using OrgStructure.Extensions;

namespace OrgStructure.Model;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class PersonExtentions
{
    /// <summary>
    /// Builds the name in last, first, middle order. For LastName "Ivanov", FirstName "Ivan" and no
    /// middle name, the result is "Ivanov Ivan".
    /// </summary>
    public static string GetFullName(this Person self)
    {
        // A missing first name or last name short-cuts to the other part alone, and the middle
        // name is then dropped as well.
        if (self.FirstName.IsNullOrEmpty())
            return self.LastName!;

        if (self.LastName.IsNullOrEmpty())
            return self.FirstName!;

        if (self.MiddleName.IsNullOrEmpty())
            return $"{self.LastName} {self.FirstName}";

        return $"{self.LastName} {self.FirstName} {self.MiddleName}";
    }

    /// <summary>
    /// Получить инициалы фамилией
    /// </summary>
    public static string GetInitials(this Person self)
    {
        // Without a first name there are no initials at all, even when a middle name exists.
        if (string.IsNullOrEmpty(self.FirstName))
            return string.Empty;

        // Takes the first character of each name. FirstName "Ivan" with MiddleName "Petrovich"
        // gives "I.P.", and with no middle name it gives "I.".
        return $"{self.FirstName[0]}." + (self.MiddleName.IsNullOrEmpty() ? string.Empty : $"{self.MiddleName![0]}.");
    }

    /// <summary>
    /// Получить фамилию (Иванов И.И.)
    /// </summary>
    public static string GetLastNameWithInitials(this Person self)
    {
        // With no last name only the initials are returned, with no leading space.
        if (self.LastName.IsNullOrEmpty())
            return GetInitials(self);

        return $"{self.LastName} {GetInitials(self)}";
    }

    /// <summary>
    /// Получить инициалы с фамилией (И.И. Иванов)
    /// </summary>
    public static string GetInitialsWithLastName(this Person self)
    {
        // With no last name only the initials are returned, with no trailing space.
        if (self.LastName.IsNullOrEmpty())
            return GetInitials(self);

        return $"{GetInitials(self)} {self.LastName}";
    }

    /// <summary>
    /// Получить список структурных единиц, где имеется работник
    /// </summary>
    /// <param name="skipBottomLevel">Пропустить самый нижний уровень</param>
    public static IReadOnlyList<OrgUnit> GetOperationOrgUnits(this Person self, bool skipBottomLevel = false)
    {
        // A HashSet removes duplicates, so several active appointments in the same unit yield that
        // unit once. The order of the returned list follows the set's enumeration.
        var result = new HashSet<OrgUnit>();
        foreach (var a in self.GetActiveAppointments())
        {
            result.Add(a.StaffPosition.OrgUnit);
        }

        if (skipBottomLevel == false)
            return new ReadOnlyCollection<OrgUnit>(result.ToList());

        var result2 = new HashSet<OrgUnit>();
        // Non-bottom units are kept as they are. Each bottom-level unit is replaced by whatever
        // GetAllParentOrgUnitsWithLevels returns for the Middle level, merged into the same set so
        // shared parents appear once.
        foreach (var orgUnit in result)
        {
            if (orgUnit.Level != OrgUnitLevel.Bottom)
                result2.Add(orgUnit);
            else
                result2.UnionWith(orgUnit.GetAllParentOrgUnitsWithLevels(OrgUnitLevel.Middle));
        }

        return new ReadOnlyCollection<OrgUnit>(result2.ToList());
    }

    /// <summary>
    /// Получить список структурных единиц, за работу в которых отвечает работник
    /// </summary>
    public static IReadOnlyList<OrgUnit> GetSupervizedOrgUnits(this Person self) => GetOperationOrgUnits(self)
        .Where(x => x.Chief.Appointment != null && x.Chief.Appointment.Person == self)
        .ToList()
        .AsReadOnly();

    /// <summary>
    /// Получить список всех штатных позиций
    /// </summary>
    public static IReadOnlyList<StaffPosition> GetAllStaffPositions(this Person self) =>
        self.GetActiveAppointments().Select(x => x.StaffPosition).ToList().AsReadOnly();

    /// <summary>
    /// Сотрудник уволен, если у него нет текущего назначения
    /// </summary>
    public static bool IsFired(this Person self)
        => self.MainAppointment == null;


    /// <summary>
    /// Все активные назначения
    /// </summary>
    public static IReadOnlyList<Appointment> GetActiveAppointments(this Person self) =>
        self.Appointments.Where(x => x.IsActive()).ToList().AsReadOnly();
}

/// <summary>
/// Helpers that resolve a staff position's substitutes, appointed person, top non-bottom unit and
/// secretaries.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class StaffPositionExtentions
{
    /// <summary>
    /// Asks the organization's substitution collection for substitutions that are current for this
    /// position's Id and returns their persons.
    /// </summary>
    public static List<Person> GetSubstitutes(this StaffPosition self) =>
        self.Organization.Substitutions.GetActualForStaffPosition(self.Id).Select(x => x.Person).ToList();

    public static Person? GetAppointedPerson(this StaffPosition self)
        => self.Appointment?.Person;

    /// <summary>
    /// Получить самое высокое звено
    /// </summary>
    public static OrgUnit GetHiLevelOrgUnit(this StaffPosition self)
    {
        // Climbs ParentOrgUnit while the unit is Bottom level. A position in a Bottom unit under a
        // Middle unit returns the Middle unit, and a position whose own unit is not Bottom returns
        // that unit unchanged.
        var res = self.OrgUnit;
        while (res.Level == OrgUnitLevel.Bottom)
        {
            res = res.ParentOrgUnit;
        }

        return res;
    }

    /// <summary>
    /// Keeps only subordinate relations flagged as secretary whose subordinated position exists and
    /// currently has an appointment.
    /// </summary>
    public static List<StaffPosition> GetSecretaries(this StaffPosition self) =>
            self.SubordinateRelations.Where(x => x.IsSecretary == true)
                                     .Select(x => x.SubordinatedStaffPosition)
                                     .Where(x => x?.Appointment is not null)
                                     .ToList();
}

public static class SubordinationStaffPositionExtensions
{
    public static IReadOnlySet<StaffPosition> GetSubordinates(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetSubordinates(self, subordinationType, false);

    public static IReadOnlySet<StaffPosition> GetDirectSubordinates(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetSubordinates(self, subordinationType, true);

    public static IReadOnlySet<OrgUnit> GetOrgUnitSubordinates(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetOrgUnitSubordinates(self, subordinationType, false);

    public static IReadOnlySet<OrgUnit> GetDirectOrgUnitSubordinates(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetOrgUnitSubordinates(self, subordinationType, true);
}

[EditorBrowsable(EditorBrowsableState.Never)]
public static class SubstitutionExtensions
{
    /// <summary>
    /// Both ends are inclusive and compared against DateTime.Today. A substitution with From and To
    /// both equal to today is actual.
    /// </summary>
    public static bool IsActual(this Substitution self)
        => self.From <= DateTime.Today && self.To >= DateTime.Today;
}

public static class SupervisionStaffPositionExtensions
{
    public static IReadOnlySet<StaffPosition> GetSupervisors(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetSupervisors(self, subordinationType, false);

    public static IReadOnlySet<StaffPosition> GetDirectSupervisors(this StaffPosition self, SubordinationType subordinationType = SubordinationType.All)
        => self.Organization.StaffPositions.SubordinationCache.GetSupervisors(self, subordinationType, true);
}
