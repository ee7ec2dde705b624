/*
 * Models one organizational unit over its record and resolves the tree around it through the
 * shared structure: parent by id, children by scanning all units, root by walking up the parents,
 * and staff positions by matching their unit. Each derived value is computed on first access and
 * cached in a Lazy, so it reflects the collections at that moment and is never refreshed. Managers
 * are sorted chief first, and Chief relies on that order.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using System.Text.RegularExpressions;

namespace OrgStructure.Model
{
    public sealed class OrgUnit : IOrgItem, IHaveId
    {
        private readonly OrgUnitDTO _record;
        private readonly Lazy<string?> _number;
        private readonly Lazy<OrgUnit?> _rootOrgUnit;
        private readonly Lazy<OrgUnit?> _parentOrgUnit;
        private readonly Lazy<IReadOnlyList<OrgUnit>> _childOrgUnits;
        private readonly Lazy<StaffPosition?> _chief;
        private readonly Lazy<IReadOnlyList<StaffPosition>> _managers;
        private readonly Lazy<IReadOnlyList<StaffPosition>> _staffPositions;
        private readonly Lazy<IReadOnlyList<WorkSchedule>> _workSchedules;
        private readonly Lazy<IReadOnlyList<SubordinationRelation>> _chiefRelations;

        internal OrgUnit(OrgUnitDTO record, IOrgStructure orgStructure)
        {
            _record = record;
            OrgStructure = orgStructure;
            _number = new(BuildNumber);
            _rootOrgUnit = new(FindRootOrgUnit);
            _parentOrgUnit = new(FindParentOrgUnit);
            _childOrgUnits = new(CollectChildOrgUnits);
            _chief = new(FindChief);
            _managers = new(CollectManagers);
            _staffPositions = new(CollectStaffPositions);
            _workSchedules = new(CollectWorkSchedules);
            _chiefRelations = new(CollectChiefRelations);
        }

        public IOrgStructure OrgStructure { get; }

        public OrgItemType OrgItemType => OrgItemType.OrgUnit;

        public OrgUnit? RootOrgUnit => _rootOrgUnit.Value;

        public Guid Id => _record.Id;

        public string ExternalId => _record.ExternalId;

        public string Name => _record.Name;

        public string? ShortName => _record.ShortName;

        public string DisplayName => _record.DisplayName ?? _record.Name;

        public string? Number => _number.Value;

        public string? Desription => _record.Description;

        public OrgUnitLevel Level => _record.Level;

        public string Type  => _record.Type;

        public bool IsDeleted => _record.IsDeleted;

        public OrgUnit? ParentOrgUnit => _parentOrgUnit.Value;

        public IReadOnlyList<OrgUnit> ChildOrgUnits => _childOrgUnits.Value;

        public StaffPosition? Chief => _chief.Value;

        public IReadOnlyList<StaffPosition> Managers => _managers.Value;
        public IReadOnlyList<StaffPosition> StaffPositions => _staffPositions.Value;
        
        /// <summary>
        /// Расписания
        /// </summary>
        public IReadOnlyList<WorkSchedule> WorkSchedules => _workSchedules.Value;

        internal IReadOnlyCollection<SubordinationRelation> ChiefRelations => _chiefRelations.Value;

        public override string ToString()
        {
            return Name;
        }

        private static readonly Regex _numberRegex = new(@"\d+", RegexOptions.Compiled);

        private string? BuildNumber()
        {
            var number = _record.Number;

            // A number is taken from Name only when none is recorded and the type is Department,
            // Workshop or Bureau. The first run of digits is used, and int.Parse drops leading
            // zeros, so "Shop 007" gives "7". A digit run too long for int makes int.Parse throw
            // OverflowException.
            if (number is null && (_record.Type == OrgUnitType.Department || _record.Type == OrgUnitType.Workshop || _record.Type == OrgUnitType.Bureau))
            {
                var match = _numberRegex.Match(_record.Name);
                if (match.Success) number = int.Parse(match.Value).ToString();
            }

            return number;
        }

        private OrgUnit? FindRootOrgUnit()
        {
            // A root unit has no root; otherwise the nearest root ancestor is returned, or null
            // if there is none.
            if (Level is OrgUnitLevel.Root)
            {
                return null;
            }
            
            var parent = ParentOrgUnit;
            // Walks up through ParentOrgUnit, whose values are each cached, until it reaches a
            // Root-level ancestor or the top of the tree. A chain with no Root above this unit
            // gives null.
            while (parent != null && parent.Level != OrgUnitLevel.Root)
            {
                parent = parent.ParentOrgUnit;
            }

            return parent;
        }

        private OrgUnit? FindParentOrgUnit()
        {
            if (_record.ParentOrgUnitId is null)
            {
                return null;
            }

            // The OrgUnits indexer throws KeyNotFoundException if the parent id is unknown or its
            // record was filtered out.
            return OrgStructure.OrgUnits[_record.ParentOrgUnitId.Value];
        }

        private StaffPosition? FindChief()
        {
            // Managers puts chief positions first, so this returns the first chief by PostName.
            return Managers.FirstOrDefault(x => x.IsChief);
        }

        private IReadOnlyList<OrgUnit> CollectChildOrgUnits()
        {
            // Scans every unit and compares its parent id, which triggers each unit's own parent
            // Lazy. The list is cached after this first call.
            return OrgStructure.OrgUnits
                .Where(x => x.ParentOrgUnit is not null && x.ParentOrgUnit.Id == Id)
                .ToList();
        }

        private IReadOnlyList<SubordinationRelation> CollectChiefRelations()
        {
            // Keeps the relations whose dependent is this unit, then narrows them to subordination
            // relations.
            return OrgStructure.Relations
                .Where(x => x.Dependent.Id == Id)
                .OfType<SubordinationRelation>()
                .ToList();
        }

        private IReadOnlyList<WorkSchedule> CollectWorkSchedules()
        {
            // New WorkSchedule objects are created once, on first access, from the record's nested
            // schedules.
            return _record
                .WorkSchedules
                .Select(x => new WorkSchedule(x, OrgStructure))
                .ToList();
        }
        private IReadOnlyList<StaffPosition> CollectStaffPositions()
        {
            // Matches positions by their unit's Id, so positions of child units are not included.
            return OrgStructure.StaffPositions
                .Where(x => x.OrgUnit.Id == Id)
                .ToList();
        }

        private IReadOnlyList<StaffPosition> CollectManagers()
        {
            // Example: manager positions with PostName "Head" (a chief), "Deputy" and "Analyst"
            // come out as Head, Analyst, Deputy. Chiefs come first, then positions sort by
            // PostName within each group.
            return StaffPositions
                .Where(x => x.IsManager)
                .OrderBy(x => x.IsChief ? 0 : 1)
                .ThenBy(x => x.PostName)
                .ToList();
        }
    }
}
