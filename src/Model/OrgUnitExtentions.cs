/*
 * Navigation and query helpers over the org unit tree: collecting descendants and ancestors
 * filtered by level, building display names, and gathering staff positions, appointments, persons
 * and supervisors. The two private recursive collectors underlie most public walks. Descendant
 * lists come out deepest-first within each branch, and ancestor lists come out nearest-first up to
 * the root. Supervisor lookup combines functional chief relations and structural managers from the
 * unit and its ancestors, then keeps only appointed positions. Most collections returned are
 * read-only wrappers over freshly built lists.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace OrgStructure.Model
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class OrgUnitExtentions
    {
        public static string GetFullNameWithOrganization(this OrgUnit self)
        {
            // The organisation name is appended only if some direct child of the root is of the
            // organisation type and the unit has an organisation ancestor; a root has no root.
            var haveOrganization = self.RootOrgUnit?.ChildOrgUnits.Any(x => x.Type == OrgUnitType.Organization);

            if (self.Type != OrgUnitType.Organization && haveOrganization == true && self.GetOrganizationOrgUnit() is { } organization)
                return self.GetFullName() + ", " + organization.DisplayName;
            else
                return self.GetFullName();
        }

        public static string GetFullName(this OrgUnit self)
        {
            // A bottom-level unit is shown after its nearest non-bottom ancestor, e.g. bottom unit
            // "Group 2" under middle unit "Sales" yields "Sales, Group 2". Units at other levels
            // show only their own name.
            if (self.Level == OrgUnitLevel.Bottom)
                return $"{self.GetHiLevelOrgUnit().DisplayName}, {self.DisplayName}";

            return self.DisplayName;
        }

        /// <summary>
        /// Uses the configured display text for the unit type, falling back to the raw type value
        /// when the configuration has no entry for it.
        /// </summary>
        public static string GetTypeDisplayString(this OrgUnit self)
            => self.OrgStructure.Config.DisplayStringByOrgUnitType.GetValueOrDefault(self.Type) ?? self.Type;

        public static bool IsMiddleOrBottom(this OrgUnit self)
            => self.Level == OrgUnitLevel.Middle || self.Level == OrgUnitLevel.Bottom;

        public static IReadOnlyList<OrgUnit> GetAllChildOrgUnits(this OrgUnit self)
        {
            var result = new List<OrgUnit>();

            // Passing all four levels means no level filter applies, so every descendant is
            // collected.
            CollectChildOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);

            return new ReadOnlyCollection<OrgUnit>(result);
        }

        public static IReadOnlyList<OrgUnit> GetAllChildOrgUnitsWithLevels(this OrgUnit self, params OrgUnitLevel[] levels)
        {
            var result = new List<OrgUnit>();

            CollectChildOrgUnits(self, result, levels);

            return new ReadOnlyCollection<OrgUnit>(result);
        }

        public static IReadOnlyList<OrgUnit> GetAllParentOrgUnits(this OrgUnit self)
        {
            var result = new List<OrgUnit>();

            CollectParentOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);

            return new ReadOnlyCollection<OrgUnit>(result);
        }

        public static OrgUnit GetOrganizationOrgUnit(this OrgUnit self)
        {
            // A root-level unit is returned as its own organisation whatever its type.
            if (self.Level == OrgUnitLevel.Root)
                return self;

            var result = new List<OrgUnit>();

            CollectParentOrgUnits(self, result, [OrgUnitLevel.Root, OrgUnitLevel.Top, OrgUnitLevel.Middle, OrgUnitLevel.Bottom]);

            // Ancestors are ordered nearest-first, so the closest organisation-type ancestor wins;
            // the result is null when there is none.
            return result.FirstOrDefault(x => x.Type == OrgUnitType.Organization);
        }

        public static OrgUnit GetHiLevelOrgUnit(this OrgUnit self)
        {
            var result = self;

            // Climbs parent by parent until it leaves the bottom level; a unit that is not
            // bottom-level is returned unchanged.
            while (result.Level == OrgUnitLevel.Bottom)
                result = result.ParentOrgUnit;

            return result;
        }

        public static IReadOnlyList<OrgUnit> GetAllParentOrgUnitsWithLevels(this OrgUnit self, params OrgUnitLevel[] levels)
        {
            var result = new List<OrgUnit>();

            CollectParentOrgUnits(self, result, levels);

            return new ReadOnlyCollection<OrgUnit>(result);
        }


        public static IReadOnlyList<StaffPosition> GetAllStaffPositions(this OrgUnit self,
            bool excludeNonAppointed = true)
        {
            // The unit itself is appended after its descendants, so its own positions come last in
            // the result.
            var orgUnits = self.GetAllChildOrgUnits().ToList();
            orgUnits.Add(self);

            var allStaffPositions = new List<StaffPosition>();

            foreach (var orgUnit in orgUnits)
            {
                // With excludeNonAppointed false every position is taken; otherwise positions
                // without an appointment are skipped.
                if (!excludeNonAppointed)
                {
                    allStaffPositions.AddRange(orgUnit.StaffPositions);
                }
                else
                {
                    foreach (var staffPosition in orgUnit.StaffPositions)
                    {
                        if (staffPosition.Appointment != null)
                            allStaffPositions.Add(staffPosition);
                    }
                }
            }

            return new ReadOnlyCollection<StaffPosition>(allStaffPositions);
        }

        public static IReadOnlyList<Appointment> GetAllAppointments(this OrgUnit self)
        {
            var orgUnits = self.GetAllChildOrgUnits().ToList();
            orgUnits.Add(self);

            var result = new List<Appointment>();

            foreach (var orgUnit in orgUnits)
            {
                foreach (var staffPosition in orgUnit.StaffPositions)
                {
                    if (staffPosition.Appointment != null)
                        result.Add(staffPosition.Appointment);
                }

            }

            return new ReadOnlyCollection<Appointment>(result);
        }

        public static IReadOnlyList<Person> GetAllPersons(this OrgUnit self,
            bool orderByFullName = true)
        {
            // The default filter keeps only appointed positions, so Appointment.Person below is
            // read only from filled positions. The set collapses a person who holds several
            // positions into one entry.
            var allStaffPositions = self.GetAllStaffPositions();

            var allPersons = new HashSet<Person>(allStaffPositions.Select(x => x.Appointment.Person));

            if (orderByFullName)
                return new ReadOnlyCollection<Person>(allPersons.OrderBy(x => x.GetFullName()).ToList());

            return new ReadOnlyCollection<Person>(allPersons.ToList());
        }

        public static IReadOnlyList<Person> GetPersons(this OrgUnit self,
            bool orderByFullName = true)
        {
            var persons = new HashSet<Person>(self.StaffPositions
                .Where(x => x.Appointment != null)
                .Select(x => x.Appointment.Person));

            // Without ordering, the order is whatever the hash set enumerates.
            return new ReadOnlyCollection<Person>((orderByFullName ? persons.OrderBy(x => x.GetFullName()) : persons).ToList());
        }

        public static IReadOnlyList<StaffPosition> GetDepuityChiefs(this OrgUnit self)
        {
            // With no chief, the unit's managers are returned as they are. Otherwise the deputies
            // are the positions under the chief's subordinate relations, skipping relations that
            // have no subordinated position.
            if (self.Chief is null)
                return self.Managers;

            return new ReadOnlyCollection<StaffPosition>(
                self.Chief.SubordinateRelations
                .Where(x => x.SubordinatedStaffPosition != null)
                .Select(x => x.SubordinatedStaffPosition)
                .ToList());
        }

        private static void CollectChildOrgUnits(OrgUnit parent, List<OrgUnit> all, OrgUnitLevel[] levels)
        {
            foreach (var child in parent.ChildOrgUnits)
            {
                // Recursing before adding puts each child after all of its descendants, e.g. for A
                // containing B containing C, a call on A gives [C, B]; the Contains check stops a
                // unit from being added twice.
                CollectChildOrgUnits(child, all, levels);

                if (all.Contains(child) == false && levels.Contains(child.Level))
                    all.Add(child);
            }
        }

        private static void CollectParentOrgUnits(OrgUnit child, List<OrgUnit> all, OrgUnitLevel[] levels)
        {
            // The starting unit is never added, only its ancestors, nearest first, e.g. for C
            // under B under A the result is [B, A].
            var parent = child.ParentOrgUnit;

            if (parent is null)
                return;

            // A parent rejected by the level filter is still climbed through, so matching
            // ancestors above it are still found.
            if (all.Contains(parent) == false && levels.Contains(parent.Level))
                all.Add(parent);

            CollectParentOrgUnits(parent, all, levels);
        }



        /// <summary>
        /// Возвращает руководителей организационной единицы.
        /// </summary>
        /// <param name="self">Организационная единица.</param>
        /// <param name="subordinationType">Тип подчинения для получения руководителей.</param>
        /// <returns>Коллекция всех сотрудников, которым подчиняется данная организационная единица.</returns>
        public static IReadOnlyCollection<StaffPosition> GetSupervisors(this OrgUnit self,
            SubordinationType subordinationType = SubordinationType.All)
        {
            HashSet<StaffPosition> supervisors = new();
            self.CollectSupervisors(subordinationType, supervisors);

            // Positions without an appointment are dropped only here, after the whole set has been
            // gathered.
            return supervisors.Where(x => x.Appointment != null).ToList().AsReadOnly();
        }


        /// <summary>
        /// Собирает руководителей организационной единицы на основе указанного типа подчинения.
        /// </summary>
        /// <param name="self">Организационная единица.</param>
        /// <param name="subordinationType">Тип подчинения.</param>
        /// <param name="supervisors">Коллекция руководителей.</param>
        private static void CollectSupervisors(this OrgUnit self, SubordinationType subordinationType,
            HashSet<StaffPosition> supervisors)
        {
            // Candidates go into a local set first and are then merged into the caller's set,
            // which removes duplicates found by both subordination kinds.
            HashSet<StaffPosition> allManagers = new();

            if (subordinationType.HasFlag(SubordinationType.Functional))
            {
                foreach (var item in self.GetSupervisorsFromRelations())
                    allManagers.Add(item);
            }

            if (subordinationType.HasFlag(SubordinationType.Structural))
            {
                // Structurally the unit answers to its own chief and to the managers of every
                // ancestor; its own non-chief managers are not included.
                if (self.Chief != null)
                    allManagers.Add(self.Chief);
                foreach (var item in self.GetAllParentOrgUnits().SelectMany(x => x.Managers))
                    allManagers.Add(item);
            }

            foreach (var manager in allManagers)
                supervisors.Add(manager);
        }

        private static HashSet<StaffPosition> GetSupervisorsFromRelations(this OrgUnit self)
        {
            HashSet<StaffPosition> allManagers = new();

            // Functional supervisors are the staff positions named in the chief relations of the
            // unit itself and of each of its ancestors.
            foreach (var item in self.ChiefRelations)
                allManagers.Add(item.StaffPosition);
            foreach (var item in self.GetAllParentOrgUnits().SelectMany(x => x.ChiefRelations))
                allManagers.Add(item.StaffPosition);

            return allManagers;
        }
    }
}
