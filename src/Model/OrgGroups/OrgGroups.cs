/*
 * Models org groups as read-only wrappers over their DTOs, each tied to the owning org structure.
 * Create, edit and delete calls on the collection do not change local records; they send command
 * DTOs through the structure's executor factory. GetComposition runs the group's components
 * through the structure's search view. It then expands every hit, whether an appointment, org unit
 * or person, into people, org units or appointments, as the hit's component type decides. All hits
 * share one accumulator keyed by id, so an entity reached through several components appears once.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Extensions;
using OrgStructure.Model.Extensions;
using OrgStructure.Search;
using Salazki.SearchEngine;
using System.Runtime.CompilerServices;

namespace OrgStructure.Model.OrgGroups
{
    public sealed class OrgGroup : IOrgItem
    {
        /// <summary>
        /// The DTO is the only state: every public property reads through it, so an OrgGroup never
        /// diverges from its record.
        /// </summary>
        private readonly OrgGroupDTO _record;

        internal OrgGroup(OrgGroupDTO record, IOrgStructure orgStructure)
        {
            _record = record;
            OrgStructure = orgStructure;
        }

        public IOrgStructure OrgStructure { get; }

        public Guid Id => _record.Id;

        public OrgItemType OrgItemType => OrgItemType.OrgGroup;

        public string Name => _record.Name;
        public string Description => _record.Description;

        /// <summary>
        /// Each read converts every component DTO via FromDTO into a new list, so repeated access
        /// allocates again and callers get an independent copy.
        /// </summary>
        public IReadOnlyList<OrgGroupComponent> Components => _record.Components.Select(x => x.FromDTO()).ToList();

        public bool IsDeleted => _record.IsDeleted;

        public OrgGroupType Type => _record.Type;

        public OrgGroupComponentType[] AvailableComponentTypes => _record.AvailableComponentTypes;
    }

    public sealed class OrgGroupCollection : BaseCollection<OrgGroup, OrgGroupDTO>
    {
        /// <summary>
        /// The single-item overload wraps the group in a one-element list and sends the same
        /// command as the batch overload.
        /// </summary>
        public async Task Create(OrgGroupDTO orgGroup, CancellationToken ct = default) 
            => await OrgStructure.GetExecutorFactory().ExecuteCommand(new CreateOrgGroupCommandApiDto([orgGroup]), ct);

        public async Task Create(IEnumerable<OrgGroupDTO> orgGroups, CancellationToken ct = default) 
            => await OrgStructure.GetExecutorFactory().ExecuteCommand(new CreateOrgGroupCommandApiDto(orgGroups.ToList()), ct);

        public async Task Delete(OrgGroupDTO orgGroup, CancellationToken ct = default)
            => await OrgStructure.GetExecutorFactory().ExecuteCommand(new DeleteOrgGroupCommandApiDto(orgGroup), ct);

        public async Task Edit(OrgGroupDTO orgGroup, CancellationToken ct = default)
            => await OrgStructure.GetExecutorFactory().ExecuteCommand(new EditOrgGroupCommandApiDto([orgGroup]), ct);

        public async Task Edit(IEnumerable<OrgGroupDTO> orgGroups, CancellationToken ct = default)
            => await OrgStructure.GetExecutorFactory().ExecuteCommand(new EditOrgGroupCommandApiDto(orgGroups.ToList()), ct);

        public async Task<OrgGroupComposition> GetComposition(IEnumerable<OrgGroupComponent> components, CancellationToken ct)
        {
            // Composition depends on the search view; a null view ends the call with an
            // InvalidOperationException that has no message.
            var view = await OrgStructure.GetSearchView(ct);
            if (view == null)
                throw new InvalidOperationException();

            // One accumulator serves every search hit; because TryAdd keeps the first value for an
            // id, duplicates across hits are dropped rather than throwing.
            var composition = new Composition();
            var searchResult = await view.GetOrgGroupComponents(components, ct);
            searchResult
                .ForEach(x => AddToComposition(x, composition));

            // The accumulator's dictionaries are handed out as read-only views of the same
            // instances.
            return new OrgGroupComposition
            {
                People = composition.People,
                OrgUnits = composition.OrgUnits,
                Appointments = composition.Appointments
            };
        }

        private void AddToComposition(SearchOrganizationView.Item orgItem, Composition composition)
        {
            switch(orgItem.ItemType)
            {
                case OrgStructureItem.Appointment:
                    // A missing appointment is skipped silently here, unlike the org-unit and
                    // person branches below, which look up with the indexer.
                    var appointment = OrgStructure.Appointments.GetOrDefault(orgItem.Id);
                    if (appointment is not null)
                    {
                        // For an appointment hit, Employees adds its person, OrgUnits adds the org
                        // unit of its staff position, and Appointments adds the appointment
                        // itself.
                        AddItem(
                            orgItem.ComponentType,
                            () => composition.People.TryAdd(appointment.Person.Id, appointment.Person),
                            () => composition.OrgUnits.TryAdd(appointment.StaffPosition.OrgUnit.Id, appointment.StaffPosition.OrgUnit),
                            () => composition.Appointments.TryAdd(appointment.Id, appointment));
                    }
                    break;

                case OrgStructureItem.OrgUnit:
                    var orgUnit = OrgStructure.OrgUnits[orgItem.Id];

                    // For an org-unit hit, Appointments collects the appointments of its staff
                    // positions and skips vacant positions whose Appointment is null.
                    AddItem(
                            orgItem.ComponentType,
                            () => orgUnit.GetPersons(true).ForEach(p => composition.People.TryAdd(p.Id, p)),
                            () => composition.OrgUnits.TryAdd(orgUnit.Id, orgUnit),
                            () => orgUnit.StaffPositions
                            .Select(s => s.Appointment)
                            .Where(a => a is not null)
                            .ForEach(a => composition.Appointments.TryAdd(a.Id, a))
                        );
                    break;

                case OrgStructureItem.Person:
                    var person = OrgStructure.People[orgItem.Id];

                    // For a person hit, OrgUnits adds the org unit behind each of the person's
                    // appointments. A person with two appointments in different units contributes
                    // two units.
                    AddItem(
                        orgItem.ComponentType,
                        () => composition.People.TryAdd(person.Id, person),
                        () => person.Appointments.Select(x => x.StaffPosition.OrgUnit).ForEach(o => composition.OrgUnits.TryAdd(o.Id, o)),
                        () => person.Appointments.ForEach(a => composition.Appointments.TryAdd(a.Id, a))
                        );
                    break;
                // Any item type other than the three handled ones fails loudly instead of being
                // ignored.
                default: throw new SwitchExpressionException(orgItem.ItemType);
            }
        }

        /// <summary>
        /// Mutable, private accumulator used only while one composition is being built.
        /// </summary>
        private class Composition
        {
            public readonly Dictionary<Guid, Person> People = [];
            public readonly Dictionary<Guid, OrgUnit> OrgUnits = [];
            public readonly Dictionary<Guid, Appointment> Appointments = [];
        }

        /// <summary>
        /// Exactly one of the three actions runs, chosen by componentType, so the lookups inside
        /// the other lambdas never execute. An unknown type throws.
        /// </summary>
        private static void AddItem(OrgGroupComponentType componentType, Action addEmployees, Action addOrgUnits, Action addAppointments)
        {
            switch (componentType)
            {
                case OrgGroupComponentType.Employees: addEmployees(); break;
                case OrgGroupComponentType.OrgUnits: addOrgUnits(); break;
                case OrgGroupComponentType.Appointments: addAppointments(); break;
                default: throw new SwitchExpressionException(componentType);
            }
        }

        /// <summary>
        /// Records are keyed by Id, and the base collection turns each DTO into an OrgGroup bound
        /// to this structure.
        /// </summary>
        internal OrgGroupCollection(IReadOnlyList<OrgGroupDTO> records, IOrgStructure orgStructure)
            : base(records, orgStructure, record => new OrgGroup(record, orgStructure), x => x.Id)
        { 
        }
    }

    /// <summary>
    /// A search Query paired with the component type that decides what each of its hits contributes
    /// to a composition.
    /// </summary>
    public sealed class OrgGroupComponent
    {
        public required OrgGroupComponentType Type { get; set; }
        public required Query Query { get; set; }
    }

    public class OrgGroupComposition
    {
        public required IReadOnlyDictionary<Guid, Person> People { get; init; }
        public required IReadOnlyDictionary<Guid, OrgUnit> OrgUnits { get; init; }
        public required IReadOnlyDictionary<Guid, Appointment> Appointments { get; init; }
    }

    public class SearchOrgGroupsRequest
    {
        public required string Term { get; set; }

        public int Skip { get; set; }

        public int Count { get; set; }
    }
}
