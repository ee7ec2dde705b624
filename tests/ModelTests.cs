/*
 * Checks the read-only organization model built from the sample file: navigation between people,
 * positions and units, lookups, name helpers, subordination, the work calendar, substitutions,
 * procurations and relations. Each test calls Load, which builds a container, starts the cache and
 * returns Current. Dispose then releases the container, and xUnit creates a new class instance for
 * each test, so no state carries over between tests. Tests that need data the sample lacks load an
 * edited temporary copy from Sample.Edited and delete it at the end. Ids and Positions sort their
 * Guids, so expected and actual sets compare regardless of order.
 */
using System.Security.Principal;
using Demands;
using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Model;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Tests;

/// <summary>
/// Reading the structure: answers given by Current from the sample file.
/// </summary>
public sealed class ModelTests : IDisposable
{
    /// <summary>
    /// Set by Load. It stays null for tests that never load, which Dispose allows for with its null
    /// check.
    /// </summary>
    ServiceProvider _services;

    /// <summary>
    /// configure is applied after the sample's LoadFromFile. Tests pass their own LoadFromFile here
    /// to point the cache at an edited copy.
    /// </summary>
    async Task<IOrgStructure> Load(Action<OrgStructureOptionBuilder> configure = null)
    {
        _services = Sample.Services(configure);
        await _services.Cache().Start();
        return _services.Cache().Current;
    }

    public void Dispose() => _services?.Dispose();

    /// <summary>
    /// Sorting makes the comparisons independent of the order the model returns.
    /// </summary>
    static Guid[] Ids(IEnumerable<IHaveId> items) => items.Select(x => x.Id).Order().ToArray();

    /// <summary>
    /// Turns a list such as "3,4" into the sorted ids of Position(3) and Position(4). An empty
    /// string gives an empty array because empty entries are dropped, which is how InlineData
    /// expresses "no positions".
    /// </summary>
    static Guid[] Positions(string list) => list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Sample.Position(int.Parse(x))).Order().ToArray();

    [Fact]
    public async Task Person_links_reach_position_unit_parent_children_chief_and_managers()
    {
        var org = await Load();
        // Person(4) has a single appointment. From it the test walks to Position(4), then to
        // Unit(3), then through Unit(3)'s parent to that parent's chief and managers.
        var appointment = Assert.Single(org.People[Sample.Person(4)].Appointments);
        var unit = appointment.StaffPosition.OrgUnit;

        Assert.Equal(Sample.Position(4), appointment.StaffPosition.Id);
        Assert.Equal("ТД-4", appointment.EmployeeContract!.Number);
        Assert.Equal(Sample.Unit(3), unit.Id);
        Assert.Equal(Sample.Unit(1), unit.RootOrgUnit!.Id);
        Assert.Equal(Sample.Unit(3), Assert.Single(unit.ParentOrgUnit!.ChildOrgUnits).Id);
        Assert.Equal(Sample.Position(2), unit.ParentOrgUnit.Chief!.Id);
        // Managers are compared in the order returned, not sorted: Position(2) first, then
        // Position(8).
        Assert.Equal([Sample.Position(2), Sample.Position(8)], unit.ParentOrgUnit.Managers.Select(x => x.Id));
        Assert.Equal([Sample.Unit(2), Sample.Unit(4)], Ids(org.OrgUnits[Sample.Unit(1)].ChildOrgUnits));
        // Same instance: the chief's appointment links back to the very object held in People.
        Assert.Same(org.People[Sample.Person(3)], unit.Chief!.Appointment!.Person);
    }

    [Fact]
    public async Task People_are_found_by_login_and_personnel_number()
    {
        var org = await Load();

        // An unknown login or number yields null, not an exception.
        Assert.Equal(Sample.Person(4), org.People.GetByDomainLogin("example\\KUZNETSOV")!.Id);
        Assert.Equal(Sample.Person(5), org.People.GetByDomainTabelNumber("0005")!.Id);
        Assert.Null(org.People.GetByDomainLogin("EXAMPLE\\nobody"));
        Assert.Null(org.People.GetByDomainTabelNumber("9999"));
    }

    [Fact]
    public async Task Name_and_unit_helpers()
    {
        var org = await Load();
        var person = org.People[Sample.Person(1)];
        var unit = org.OrgUnits[Sample.Unit(3)];

        Assert.Equal("Иванов Иван Иванович", person.GetFullName());
        Assert.Equal("Иванов И.И.", person.GetLastNameWithInitials());
        Assert.Equal("И.И. Иванов", person.GetInitialsWithLastName());
        Assert.Equal("Отдел разработки", unit.GetFullName());
        // Parents are listed nearest first: Unit(3)'s parent is Unit(2), and Unit(2)'s parent is
        // Unit(1).
        Assert.Equal([Sample.Unit(2), Sample.Unit(1)], unit.GetAllParentOrgUnits().Select(x => x.Id));
        Assert.Equal(Sample.Unit(1), unit.GetOrganizationOrgUnit().Id);
        // Child units are collected through every level, so Unit(3), a child of Unit(2), appears
        // among Unit(1)'s.
        Assert.Equal([Sample.Unit(2), Sample.Unit(3), Sample.Unit(4)], Ids(org.OrgUnits[Sample.Unit(1)].GetAllChildOrgUnits()));
        // The four names are compared in exactly the order GetAllPersons returns them.
        Assert.Equal(["Кузнецов Алексей Андреевич", "Новиков Сергей Игоревич", "Петров Пётр Петрович", "Сидорова Анна Сергеевна"],
            org.OrgUnits[Sample.Unit(2)].GetAllPersons().Select(x => x.GetFullName()));
        // Person(3)'s appointment is the one on Unit(3)'s chief position, so Person(3) supervises
        // that unit. Person(4) supervises none.
        Assert.Equal(Sample.Unit(3), Assert.Single(org.People[Sample.Person(3)].GetSupervizedOrgUnits()).Id);
        Assert.Empty(org.People[Sample.Person(4)].GetSupervizedOrgUnits());
    }

    [Fact]
    public async Task A_unit_with_no_organization_above_it_in_a_holding_is_named_without_one()
    {
        // Sample.Holding makes Unit(1) a holding and Unit(4) the organization. That leaves
        // Unit(3), below Unit(2) and Unit(1), with no organization above it.
        var path = Sample.Edited(Sample.Holding);
        var unit = (await Load(b => b.LoadFromFile(path))).OrgUnits[Sample.Unit(3)];

        Assert.Null(unit.GetOrganizationOrgUnit());
        // With no organization found, the name with organization falls back to the unit's own full
        // name.
        Assert.Equal("Отдел разработки", unit.GetFullNameWithOrganization());
        File.Delete(path);
    }

    [Fact]
    public async Task Appointment_ending_in_the_future_is_kept_an_ended_one_is_not()
    {
        var org = await Load();
        var working = org.People[Sample.Person(4)];
        var fired = org.People[Sample.Person(6)];

        // Person(4)'s appointment is kept and is the main one, so the person is not fired. For
        // Person(6), the ended appointment is missing from the person and from org.Appointments,
        // and Position(5) shows no appointment.
        Assert.Equal(Sample.Appointment(4), working.MainAppointment!.Id);
        Assert.False(working.IsFired());
        Assert.True(fired.IsFired());
        Assert.Empty(fired.Appointments);
        Assert.False(org.Appointments.Contains(Sample.Appointment(6)));
        Assert.Null(org.StaffPositions[Sample.Position(5)].Appointment);
    }

    [Fact]
    public async Task Custom_person_properties_give_ZupId_and_StaffEDM()
    {
        var org = await Load();
        var person = org.People[Sample.Person(5)].Properties;
        var other = org.People[Sample.Person(1)].Properties;

        // Both values come from the person's Properties. When they are not set, GetZupId gives
        // null and GetStaffEDM gives false.
        Assert.Equal(Guid.Parse("6f9619ff-8b86-d011-b42d-00c04fc964ff"), person.GetZupId());
        Assert.True(person.GetStaffEDM());
        Assert.Null(other.GetZupId());
        Assert.False(other.GetStaffEDM());
    }

    /// <summary>
    /// Position(1) reaches only Position(7) directly, in both kinds, but six positions structurally
    /// in all. Position(8), a manager of Unit(2), has no direct structural subordinates yet reaches
    /// Position(3) and Position(4). Position(4) has none of any kind.
    /// </summary>
    [Theory]
    [InlineData(1, SubordinationType.Structural, true, "7")]
    [InlineData(1, SubordinationType.Structural, false, "2,3,4,6,7,8")]
    [InlineData(1, SubordinationType.Functional, true, "7")]
    [InlineData(1, SubordinationType.Functional, false, "6,7")]
    [InlineData(8, SubordinationType.Structural, true, "")]
    [InlineData(8, SubordinationType.Structural, false, "3,4")]
    [InlineData(4, SubordinationType.All, false, "")]
    public async Task Subordinates_of_a_position(int position, SubordinationType type, bool direct, string expected)
    {
        var org = await Load();
        var self = org.StaffPositions[Sample.Position(position)];

        Assert.Equal(Positions(expected), Ids(direct ? self.GetDirectSubordinates(type) : self.GetSubordinates(type)));
    }

    /// <summary>
    /// Position(4)'s direct structural supervisor is Position(3), and across all kinds the chain
    /// adds Positions 1, 2 and 8. Position(3) answers directly to both Unit(2) managers, 2 and 8,
    /// while Position(8) answers to Position(2).
    /// </summary>
    [Theory]
    [InlineData(4, SubordinationType.Structural, true, "3")]
    [InlineData(4, SubordinationType.All, false, "1,2,3,8")]
    [InlineData(8, SubordinationType.Structural, true, "2")]
    [InlineData(3, SubordinationType.Structural, true, "2,8")]
    [InlineData(7, SubordinationType.Functional, true, "1")]
    [InlineData(6, SubordinationType.Functional, false, "1")]
    public async Task Supervisors_of_a_position(int position, SubordinationType type, bool direct, string expected)
    {
        var org = await Load();
        var self = org.StaffPositions[Sample.Position(position)];

        Assert.Equal(Positions(expected), Ids(direct ? self.GetDirectSupervisors(type) : self.GetSupervisors(type)));
    }

    [Fact]
    public async Task A_manager_in_a_unit_without_a_chief_is_under_the_parent_managers()
    {
        // Clearing IsChief on Position(2) leaves Unit(2) without a chief. Position(8), one of its
        // managers, then falls under Position(1) instead of Position(2).
        var path = Sample.Edited(json => json.Item("StaffPositions", Sample.Position(2))["IsChief"] = false);
        var org = await Load(b => b.LoadFromFile(path));

        Assert.Equal(Positions("1"), Ids(org.StaffPositions[Sample.Position(8)].GetSupervisors(SubordinationType.Structural)));
        File.Delete(path);
    }

    [Fact]
    public async Task Subordinate_units_unit_supervisors_deputies_and_secretaries()
    {
        var org = await Load();
        var ceo = org.StaffPositions[Sample.Position(1)];

        // Directly, Position(1) oversees only Unit(4) functionally, and Units 1, 2 and 4
        // structurally. Across all levels it oversees four units.
        Assert.Equal([Sample.Unit(4)], Ids(ceo.GetDirectOrgUnitSubordinates(SubordinationType.Functional)));
        Assert.Equal([Sample.Unit(1), Sample.Unit(2), Sample.Unit(4)], Ids(ceo.GetDirectOrgUnitSubordinates(SubordinationType.Structural)));
        Assert.Equal(4, ceo.GetOrgUnitSubordinates().Count);
        Assert.Equal([Sample.Position(1)], Ids(org.OrgUnits[Sample.Unit(4)].GetSupervisors(SubordinationType.Functional)));
        // Position(7) is both the secretary of Position(1) and the deputy chief of Unit(1). An
        // unknown id gives FindSupervisors an empty result rather than an exception.
        Assert.Equal([Sample.Position(7)], Ids(ceo.GetSecretaries()));
        Assert.Empty(org.StaffPositions[Sample.Position(2)].GetSecretaries());
        Assert.Equal([Sample.Position(7)], Ids(org.OrgUnits[Sample.Unit(1)].GetDepuityChiefs()));
        Assert.Empty(org.StaffPositions.FindSupervisors(Guid.NewGuid()));
    }

    /// <summary>
    /// 14 November 2026 is a Saturday and a RestDay, while 7 November, also a Saturday, is an
    /// ExtraWorkDay. The 15:30 case shows that a time of day still yields that date's type.
    /// </summary>
    [Theory]
    [InlineData("2026-11-04", DayType.ExtraRestDay)]
    [InlineData("2026-11-07T15:30:00", DayType.ExtraWorkDay)]
    [InlineData("2026-11-14", DayType.RestDay)]
    [InlineData("2026-11-02", DayType.WorkDay)]
    public async Task Work_calendar_day_type(string date, DayType expected)
    {
        var org = await Load();

        Assert.Equal(expected, org.WorkCalendar.GetDayType(DateTime.Parse(date)));
    }

    /// <summary>
    /// From 3 Nov, one day ahead skips 4 Nov (an ExtraRestDay) and lands on 5 Nov. From 6 Nov,
    /// Saturday 7 Nov counts as a work day, and two days skip Sunday 8 Nov to reach 9 Nov. Counting
    /// starts after the given date, and a count of 0 throws ArgumentOutOfRangeException.
    /// </summary>
    [Theory]
    [InlineData("2026-11-03", 1, "2026-11-05")]
    [InlineData("2026-11-06", 1, "2026-11-07")]
    [InlineData("2026-11-06", 2, "2026-11-09")]
    [InlineData("2025-12-31", 1, "2026-01-02")]
    public async Task Next_work_day(string from, int days, string expected)
    {
        var org = await Load();

        Assert.Equal(DateTime.Parse(expected), org.WorkCalendar.GetNextWorkDay(DateTime.Parse(from), days));
        Assert.Throws<ArgumentOutOfRangeException>(() => org.WorkCalendar.GetNextWorkDay(DateTime.Parse(from), 0));
    }

    [Fact]
    public async Task Work_schedules_vacations_certificates_and_contracts()
    {
        var org = await Load();
        var person = org.People[Sample.Person(4)];

        // A schedule's ToString spells out the working hours and the break. Unit(2) has no
        // schedule even though its child Unit(3) has one, so a unit does not take schedules from
        // its children.
        Assert.Equal("С 09:00 по 18:00 (Перерыв c 13:00 по 14:00)", Assert.Single(org.OrgUnits[Sample.Unit(3)].WorkSchedules).ToString());
        Assert.Empty(org.OrgUnits[Sample.Unit(2)].WorkSchedules);
        Assert.Equal(new DateTime(2026, 7, 1), Assert.Single(org.People[Sample.Person(3)].Vacations).From);
        Assert.Empty(org.People[Sample.Person(1)].Vacations);
        Assert.Equal("ОТ-15", Assert.Single(person.Certificates).Number);
        Assert.Equal("ТД-4", Assert.Single(person.EmployeeContracts).Number);
    }

    [Fact]
    public async Task Only_actual_substitutions_are_given()
    {
        var org = await Load();

        // Position(2) has one actual substitution, by Person(8), and GetSubstitutes returns that
        // person. Appointment(2)'s substitution is the only actual one in the structure, and the
        // vacant Position(5) has none.
        Assert.Equal(Sample.Person(8), Assert.Single(org.Substitutions.GetActualForStaffPosition(Sample.Position(2))).Person.Id);
        Assert.Equal(Sample.Person(8), Assert.Single(org.StaffPositions[Sample.Position(2)].GetSubstitutes()).Id);
        Assert.Equal(Sample.Appointment(2), Assert.Single(org.Substitutions.GetActualOnly()).Appointment.Id);
        Assert.Empty(org.Substitutions.GetActualForStaffPosition(Sample.Position(3)));
        Assert.Empty(org.Substitutions.GetActualForAppointment(Sample.Appointment(3)));
        Assert.Empty(org.Substitutions.GetActualForStaffPosition(Sample.Position(5)));
    }

    [Fact]
    public async Task Procurations_by_number_and_by_granter_and_proxy()
    {
        var org = await Load();

        // GetByNumber throws KeyNotFoundException for a missing number, where GetByNumberOrDefault
        // returns null. Person(1) granted both procurations, while Person(2), a proxy, granted
        // none.
        Assert.Equal(Sample.Person(2), org.Procurations.GetByNumber("Д-1/2024").Proxy.Id);
        Assert.True(org.Procurations.ContainsNumber("Д-2/2024"));
        Assert.Null(org.Procurations.GetByNumberOrDefault("Д-3/2024"));
        Assert.Throws<KeyNotFoundException>(() => org.Procurations.GetByNumber("Д-3/2024"));
        Assert.Equal(["Д-1/2024", "Д-2/2024"], org.People[Sample.Person(1)].GranterProcurations.Select(x => x.Number).Order());
        Assert.Equal("Д-2/2024", Assert.Single(org.People[Sample.Person(5)].ProxyProcurations).Number);
        Assert.Empty(org.People[Sample.Person(2)].GranterProcurations);
    }

    [Fact]
    public async Task Relations_are_found_by_principal_dependent_and_type()
    {
        var org = await Load();
        var ceo = org.StaffPositions[Sample.Position(1)];
        // The supervisor-subordinate relations are ordered by Id, so the first is the secretary
        // one and the second points at Unit(4).
        var subordination = ceo.GetPrincipalRelations(RelationType.SupervisorSubordinateId).Cast<SubordinationRelation>().OrderBy(x => x.Id).ToList();

        Assert.Equal(3, ceo.GetPrincipalRelations().Count);
        Assert.Equal([true, false], subordination.Select(x => x.IsSecretary));
        Assert.Same(org.OrgUnits[Sample.Unit(4)], subordination[1].SubordinatedOrgUnit);
        Assert.Same(ceo, Assert.Single(org.OrgUnits[Sample.Unit(1)].GetDependentRelations(RelationType.CeoOrgUnitId)).Principal);
        // No type is registered for this relation here, so Person(1)'s single dependent relation
        // is not built as AssistanceRelation.
        Assert.IsNotType<AssistanceRelation>(Assert.Single(org.People[Sample.Person(1)].GetDependentRelations()));
    }

    [Fact]
    public async Task Registered_relation_is_built_with_its_properties()
    {
        // RegisterRelation maps AssistanceId to AssistanceRelation. The same relation now comes
        // back as that type, with its flag filled from the data and Person(7) as principal.
        var org = await Load(b => b.RegisterRelation<AssistanceRelation>(RelationType.AssistanceId));
        var relation = Assert.IsType<AssistanceRelation>(Assert.Single(org.People[Sample.Person(1)].GetDependentRelations(RelationType.AssistanceId)));

        Assert.True(relation.CanAccessSecurityClassificationDocuments);
        Assert.Same(org.People[Sample.Person(7)], relation.Principal);
    }

    /// <summary>
    /// The form follows the count: 1 takes the first form, 2 the second, 5 the third. 11 and 12
    /// take the third form, unlike 1 and 2.
    /// </summary>
    [Theory]
    [InlineData(1, "1 день")]
    [InlineData(2, "2 дня")]
    [InlineData(5, "5 дней")]
    [InlineData(11, "11 дней")]
    [InlineData(12, "12 дней")]
    public void ToQuantity_picks_the_word_form(int n, string expected)
    {
        Assert.Equal(expected, n.ToQuantity("день", "дня", "дней"));
    }

    [Fact]
    public void ToQuantity_without_number_or_with_too_few_variants()
    {
        // With the flag false, only the word comes back, and 3 picks the second form. With a
        // single variant, only the number comes back.
        Assert.Equal("дня", 3.ToQuantity(false, "день", "дня", "дней"));
        Assert.Equal("5", 5.ToQuantity("день"));
    }

    [Fact]
    public void SidHelper_gives_null_for_a_non_windows_identity()
    {
        // A GenericIdentity is not a Windows identity, and for it the helper returns null.
        Assert.Null(SidHelper.GetSid(new GenericIdentity("ivanov")));
    }
}
