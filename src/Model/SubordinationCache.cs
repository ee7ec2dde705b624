/*
 * Computes and memoizes who supervises a staff position, whom it supervises and which org units it
 * oversees, combining structural links (the unit tree with its chiefs and managers) and functional
 * links (chief and subordinate relations). Each query builds a key from the position Id, the
 * subordination type and the direct-only flag, then asks its own concurrent map for a cached set
 * or collects one on first use. Collection picks a helper by role (chief, non-chief manager or
 * plain employee) and merges structural and functional results according to the flags set.
 * Staff-position results drop positions without an appointment; unit results are not filtered.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Model.Extensions;

using System.Collections.Concurrent;

namespace OrgStructure.Model;

class SubordinationCache
{
    /// <summary>
    /// The three maps share one key format but stay separate, so a supervisors query and a
    /// subordinates query with the same key never return each other's set. This class never removes
    /// entries, so a cached set is a snapshot taken when the key was first collected.
    /// </summary>
    readonly ConcurrentDictionary<string, IReadOnlySet<StaffPosition>> _subordinatesMap;
    readonly ConcurrentDictionary<string, IReadOnlySet<StaffPosition>> _supervisorsMap;
    readonly ConcurrentDictionary<string, IReadOnlySet<OrgUnit>> _orgUnitsSubordinatesMap;

    /// <summary>
    /// GetOrAdd may run the collector more than once when threads race on a new key, but only one
    /// resulting set is stored and handed to every caller.
    /// </summary>
    internal IReadOnlySet<StaffPosition> GetSupervisors(StaffPosition staffPosition,
        SubordinationType subordinationType, bool directOnly)
      => _supervisorsMap.GetOrAdd(GetKey(staffPosition, subordinationType, directOnly),
            _ => CollectSupervisors(staffPosition, subordinationType, directOnly));

    internal IReadOnlySet<StaffPosition> GetSubordinates(StaffPosition staffPosition,
        SubordinationType subordinationType, bool directOnly)
          => _subordinatesMap.GetOrAdd(GetKey(staffPosition, subordinationType, directOnly),
                _ => CollectSubordinates(staffPosition, subordinationType, directOnly));

    internal IReadOnlySet<OrgUnit> GetOrgUnitSubordinates(StaffPosition staffPosition,
        SubordinationType subordinationType, bool directOnly)
          => _orgUnitsSubordinatesMap.GetOrAdd(GetKey(staffPosition, subordinationType, directOnly),
                _ => CollectOrgUnitSubordinates(staffPosition, subordinationType, directOnly));


    /// <summary>
    /// Example: for a plain employee with both flags set and directOnly false, the result is the
    /// managers of its unit and of its parent units, plus principals of relations on the employee,
    /// its unit and the listed-level parents, minus any with no appointment.
    /// </summary>
    HashSet<StaffPosition> CollectSupervisors(StaffPosition staffPosition, SubordinationType subordinationType,
        bool directOnly)
    {
        HashSet<StaffPosition> supervisors = [];

        // The role checks run chief first, so a position that is both chief and manager is handled
        // as a chief.
        if (subordinationType.HasFlag(SubordinationType.Structural))
            (staffPosition.IsChief
                ? GetChiefStructuralSupervisors(staffPosition, directOnly)
                : (staffPosition.IsManager
                    ? GetManagerStructuralSupervisors(staffPosition, directOnly)
                    : GetEmployeeStructuralSupervisors(staffPosition, directOnly)))
                    .ForEach(x => supervisors.Add(x));

        if (subordinationType.HasFlag(SubordinationType.Functional))
            GetSupervisorsFromRelations(staffPosition, directOnly).ForEach(x => supervisors.Add(x));

        // Vacant positions are removed after both sources are merged, so neither structural nor
        // functional links can return an unappointed supervisor.
        supervisors.RemoveWhere(x => x.Appointment == null);

        return supervisors;
    }

    // Руководители структурного подразделения сотрудника
    //  Для руководителя
    //      Прямое      - Руководители родительского подразделения
    //      Непрямое    - Руководители всех родительских подразделений до корня
    static HashSet<StaffPosition> GetChiefStructuralSupervisors(StaffPosition staffPosition, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        // The guard repeats the caller's role choice, so a direct call for a non-chief yields an
        // empty set.
        if (!staffPosition.IsChief)
            return result;

        // At the root unit ParentOrgUnit is null and the direct step adds nothing; the non-direct
        // step then adds managers of all parent units, and the set absorbs any overlap with the
        // direct step.
        staffPosition.OrgUnit.ParentOrgUnit?
            .Managers.ForEach(x => result.Add(x));

        if (!directOnly)
            staffPosition.OrgUnit.GetAllParentOrgUnits()
                .SelectMany(x => x.Managers).ForEach(x => result.Add(x));

        return result;
    }

    static HashSet<StaffPosition> GetManagerStructuralSupervisors(StaffPosition staffPosition, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        // A chief is rejected here even if it also counts as a manager, matching the chief-first
        // order in CollectSupervisors.
        if (staffPosition.IsChief || !staffPosition.IsManager)
            return result;

        // A non-chief manager's direct supervisor is the chief of the same unit, if it has one, not
        // the parent unit's managers.
        if (staffPosition.OrgUnit.Chief != null)
            result.Add(staffPosition.OrgUnit.Chief);

        // In non-direct mode the own unit contributes only its chief; other managers of the same
        // unit are never added.
        if (!directOnly)
            staffPosition.OrgUnit.GetAllParentOrgUnits()
                .SelectMany(x => x.Managers).ForEach(x => result.Add(x));

        return result;
    }

    static HashSet<StaffPosition> GetEmployeeStructuralSupervisors(StaffPosition staffPosition, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        if (staffPosition.IsManager)
            return result;

        // Every position in the own unit's Managers collection is a direct supervisor of a plain
        // employee.
        staffPosition.OrgUnit.Managers.ForEach(x => result.Add(x));

        if (!directOnly)
            staffPosition.OrgUnit.GetAllParentOrgUnits()
                .SelectMany(x => x.Managers).ForEach(x => result.Add(x));

        return result;
    }

    // Руководители функционально-подчинённых сотрудников
    //  Для руководителя:
    //      Прямое      - Средние руководители родительских подразделений + Руководители текущего подразделения
    //      Непрямое    - Все
    static HashSet<StaffPosition> GetSupervisorsFromRelations(StaffPosition staffPosition, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        // The principal of each relation in the position's ChiefRelations is a direct functional
        // supervisor.
        staffPosition.ChiefRelations.ForEach(x => result.Add(x.StaffPosition));

        if (!directOnly)
        {
            // Non-direct mode also picks up chief relations attached to the position's own unit
            // and to parent units at the four listed levels.
            staffPosition.OrgUnit.ChiefRelations.ForEach(x => result.Add(x.StaffPosition));
            staffPosition.OrgUnit
                .GetAllParentOrgUnitsWithLevels(OrgUnitLevel.Bottom, OrgUnitLevel.Middle, OrgUnitLevel.Top, OrgUnitLevel.Root)
                .SelectMany(x => x.ChiefRelations).ForEach(x => result.Add(x.StaffPosition));
        }

        // A position can be the principal of a relation on its own unit, so it is removed to keep
        // it out of its own supervisor list.
        result.Remove(staffPosition);

        return result;
    }

    HashSet<StaffPosition> CollectSubordinates(StaffPosition staffPosition, SubordinationType subordinationType,
        bool directOnly)
    {
        HashSet<StaffPosition> subordinates = [];

        // Plain employees take the empty branch and have no structural subordinates.
        if (subordinationType.HasFlag(SubordinationType.Structural))
            (staffPosition.IsChief ? GetChiefStructuralSubordinates(staffPosition, directOnly)
                : (staffPosition.IsManager ? GetManagerStructuralSubordinates(staffPosition, directOnly) : []))
                    .ForEach(x => subordinates.Add(x));

        if (subordinationType.HasFlag(SubordinationType.Functional))
            GetSubordinatesFromRelations(staffPosition, directOnly).ForEach(x => subordinates.Add(x));

        subordinates.RemoveWhere(x => x.Appointment == null);

        return subordinates;
    }

    HashSet<OrgUnit> CollectOrgUnitSubordinates(StaffPosition staffPosition, SubordinationType subordinationType,
        bool directOnly)
    {
        HashSet<OrgUnit> subordinates = [];

        // Only the collected positions carry appointments, so unit results are returned without
        // filtering.
        if (subordinationType.HasFlag(SubordinationType.Structural))
            (staffPosition.IsChief ? GetChiefStructuralOrgUnitSubordinates(staffPosition, directOnly)
                : (staffPosition.IsManager ? GetManagerStructuralOrgUnitSubordinates(staffPosition, directOnly) : []))
                    .ForEach(x => subordinates.Add(x));

        if (subordinationType.HasFlag(SubordinationType.Functional))
            GetOrgUnitsSubordinatesFromRelations(staffPosition, directOnly).ForEach(x => subordinates.Add(x));

        return subordinates;
    }

    // Подчинённые руководителя подразделения
    //      Для руководителя
    //          Прямое      -- Основные должности подразделения + считаем дополнительными доп. должности
    //          Непрямое    -- Все должности дочерних подразделений до нижнего уровня
    static HashSet<StaffPosition> GetChiefStructuralSubordinates(StaffPosition self, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        if (!self.IsChief)
            return result;

        // Direct mode takes only the positions of the chief's own unit. Example: a unit with chief
        // C and staff A and B gives {A, B}; non-direct mode uses GetAllStaffPositions instead.
        foreach (StaffPosition assotiate
            in (directOnly ? self.OrgUnit.StaffPositions : self.OrgUnit.GetAllStaffPositions()))
            if (assotiate != self)
                result.Add(assotiate);

        return result;
    }

    // Сотрудники структурного подразделения
    static HashSet<StaffPosition> GetManagerStructuralSubordinates(StaffPosition self, bool directOnly = false)
    {
        HashSet<StaffPosition> result = [];

        if (self.IsChief || !self.IsManager)
            return result;

        // Besides self, the chief and any manager of the same unit are skipped, so a manager never
        // lists its chief or peer managers; chiefs and managers of child units do pass in
        // non-direct mode.
        foreach (StaffPosition assotiate
            in (directOnly ? self.OrgUnit.StaffPositions : self.OrgUnit.GetAllStaffPositions()))
            if (assotiate != self && !(assotiate.IsChief && assotiate.OrgUnit == self.OrgUnit)
                && !(assotiate.IsManager && assotiate.OrgUnit == self.OrgUnit))
                result.Add(assotiate);

        return result;
    }

    // Подразделения структурного подразделения
    static HashSet<OrgUnit> GetChiefStructuralOrgUnitSubordinates(StaffPosition staffPosition, bool directOnly = false)
    {
        HashSet<OrgUnit> result = [];

        if (!staffPosition.IsChief)
            return result;

        // A chief's result starts with its own unit, then its direct child units, then in
        // non-direct mode all descendants.
        result.Add(staffPosition.OrgUnit);
        staffPosition.OrgUnit.ChildOrgUnits.ForEach(x => result.Add(x));

        if (!directOnly)
            staffPosition.OrgUnit.GetAllChildOrgUnits().ForEach(x => result.Add(x));

        return result;
    }

    // Подразделения структурного подразделения
    static HashSet<OrgUnit> GetManagerStructuralOrgUnitSubordinates(StaffPosition staffPosition,
        bool directOnly = false)
    {
        HashSet<OrgUnit> result = [];

        if (staffPosition.IsChief || !staffPosition.IsManager)
            return result;

        // Unlike the chief variant, a manager's own unit is not included, only child units and, in
        // non-direct mode, all descendants.
        staffPosition.OrgUnit.ChildOrgUnits.ForEach(x => result.Add(x));
        if (!directOnly)
            staffPosition.OrgUnit.GetAllChildOrgUnits().ForEach(x => result.Add(x));

        return result;
    }

    // Сотрудники функционально-подчинённых подразделений
    //  Для руководителя:
    //      Прямое          - Все сотрудники подчинённых подразделений
    //      Непрямое        - Назначения подчинённых подразделений + рекурсивный обход руководителей присоединённого
    //                        подразделения
    static HashSet<StaffPosition> GetSubordinatesFromRelations(StaffPosition staffPosition, bool directOnly = false)
    {
        // A fresh accumulator and visited set are created for each call, and the recursion fills
        // both.
        var subordinates = GetSubordinatesFromRelationsRecursively(staffPosition, [], [], directOnly);

        // A cycle of relations can lead back to the starting position and add it, so it is removed
        // after the walk.
        subordinates.Remove(staffPosition);

        return subordinates;
    }

    static HashSet<StaffPosition> GetSubordinatesFromRelationsRecursively(StaffPosition staffPosition,
        HashSet<StaffPosition> subordinates, HashSet<Guid> visited, bool directOnly = false)
    {
        // Visited tracks positions by Id, so the relations of each position are expanded once and
        // cyclic relations end; a repeat visit returns the shared set unchanged.
        if (!visited.Add(staffPosition.Id))
            return subordinates;

        foreach (var relation in staffPosition.SubordinateRelations)
        {
            // Unit relations contribute only in non-direct mode; in direct mode only subordinated
            // staff positions are added.
            if (relation.SubordinatedOrgUnit is not null)
            {
                if (!directOnly)
                {
                    OrgUnit orgUnit = relation.SubordinatedOrgUnit;

                    // For a middle or bottom unit, every position from GetAllStaffPositions is
                    // added and its own relations are followed.
                    if (orgUnit.IsMiddleOrBottom())
                        orgUnit.GetAllStaffPositions()
                            .ForEach(subordinate =>
                            {
                                subordinates.Add(subordinate);
                                GetSubordinatesFromRelationsRecursively(subordinate, subordinates, visited, directOnly);
                            });
                    else
                    {
                        // For other levels, the chief's structural subordinates are taken with
                        // directOnly false, since this branch runs only in non-direct mode; the
                        // unit's own positions are added afterwards, which can bring in the chief,
                        // and every added position is walked in turn.
                        if (relation.SubordinatedOrgUnit.Chief is not null)
                            GetChiefStructuralSubordinates(orgUnit.Chief, directOnly)
                                .ForEach(subordinate =>
                                {
                                    subordinates.Add(subordinate);
                                    GetSubordinatesFromRelationsRecursively(subordinate, subordinates, visited,
                                        directOnly);
                                });

                        orgUnit.StaffPositions.ForEach(subordinate =>
                        {
                            subordinates.Add(subordinate);
                            GetSubordinatesFromRelationsRecursively(subordinate, subordinates, visited, directOnly);
                        });
                    }
                }
            }
            else if (relation.SubordinatedStaffPosition is not null)
            {
                // A directly subordinated position is added in both modes, but its own relations
                // are followed only in non-direct mode.
                var subordinate = relation.SubordinatedStaffPosition;

                subordinates.Add(subordinate);
                if (!directOnly)
                    GetSubordinatesFromRelationsRecursively(subordinate, subordinates, visited, directOnly);
            }
        }
        return subordinates;
    }

    /// <summary>
    /// Возвращает только те подразделения, к которым присоединёно СП, не включая дочерние подразделения
    /// </summary>
    static HashSet<OrgUnit> GetOrgUnitsSubordinatesFromRelations(StaffPosition staffPosition, bool directOnly = false)
    {
        // Only unit relations count; relations to single staff positions are ignored.
        HashSet<OrgUnit> subordinates = [];

        foreach (var relation in staffPosition.SubordinateRelations)
        {
            if (relation.SubordinatedOrgUnit is not null)
            {
                subordinates.Add(relation.SubordinatedOrgUnit);

                // In non-direct mode a middle or bottom unit also brings all its descendant units;
                // units at other levels add only themselves.
                if (!directOnly && relation.SubordinatedOrgUnit.IsMiddleOrBottom())
                    relation.SubordinatedOrgUnit.GetAllChildOrgUnits().ForEach(x => subordinates.Add(x));
            }
        }

        return subordinates;
    }

    /// <summary>
    /// Example: Id g, type Structural, direct gives "gStructuralDirect" and non-direct gives
    /// "gStructural"; the type part comes from the enum's ToString.
    /// </summary>
    string GetKey(StaffPosition staffPosition, SubordinationType subordinationType, bool directOnly)
        => directOnly ? $"{staffPosition.Id}{subordinationType}Direct" : $"{staffPosition.Id}{subordinationType}";


    internal SubordinationCache()
    {
        _subordinatesMap = [];
        _supervisorsMap = [];
        _orgUnitsSubordinatesMap = [];
    }
}
