/*
 * Builds the in-memory organization model from one OrganizationDTO. Each record list becomes its
 * own collection, and all of them share this instance so models can resolve references across
 * collections. Digital signatures and employee contracts are flattened out of the persons' nested
 * lists. Custom views from the registered builders are exposed by key and built on first request,
 * and GetExecutorFactory supplies executors for commands.
 */
using OrgStructure.Common;
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Model
{
    internal sealed class OrgStructure : IOrgStructure
    {
        public OrgStructureOptions Config { get; }

        public AppointmentCollection Appointments { get; }

        public DigitalSignatureCollection DigitalSignatures { get; }
        
        public EmployeeContractCollection EmployeeContracts { get; }

        public OrgGroupCollection OrgGroups { get; }

        public OrgUnitCollection OrgUnits { get; }

        public PersonCollection People { get; }

        public ProcurationCollection Procurations { get; }

        public RelationTypeCollection RelationTypes { get; }

        public StaffPositionCollection StaffPositions { get; }

        public VacationCollection Vacations { get; }

        public WorkCalendar WorkCalendar { get; }

        public SubstitutionCollection Substitutions { get; }
        public RelationCollection Relations { get; }

        public DateTime RefreshTime { get; set; }
        public DateTime InitializationTime { get; }
        public DateTime VersionTime { get; }
        public Func<IOrgStructureExecutor> GetExecutorFactory { get; set; }
        public IReadOnlyDictionary<string, AsyncLazy<object>> Views { get; }

        private IReadOnlyDictionary<string, AsyncLazy<object>> BuildCustomViews(IEnumerable<IOrganizationViewBuilder> viewBuilders)
        {
            // Each view gets its own AsyncLazy whose factory ignores the token. ToDictionary
            // throws ArgumentException if two builders share a key.
            return viewBuilders.ToDictionary(x => x.Key, x => new AsyncLazy<object>(async _ => await x.Build(this)));
        }

        public OrgStructure(OrganizationDTO organization, 
            Func<IOrgStructureExecutor> orgStructureExecutorFactory, 
            IEnumerable<IOrganizationViewBuilder> viewBuilders, OrgStructureOptions config)
        {
            // Both times are local wall-clock time; only RefreshTime can be changed afterwards.
            RefreshTime = DateTime.Now;
            InitializationTime = DateTime.Now;
            // A missing version time becomes DateTime.MinValue.
            VersionTime = organization.VersionTime ?? default;
            GetExecutorFactory = orgStructureExecutorFactory;
            Views = BuildCustomViews(viewBuilders);
            Config = config;
            // Appointments validate against People and StaffPositions, which are assigned further
            // down. This works because BaseCollection builds its map on first access, so no
            // collection should be read before the constructor finishes.
            Appointments = new AppointmentCollection(organization.Appointments.ToList(), this);
            // SelectMany flattens each person's signatures into one list; for example, two persons
            // with 2 and 3 signatures give 5 records.
            DigitalSignatures = new DigitalSignatureCollection(organization.Persons.SelectMany(x => x.DigitalSignatures).ToList(), this);
            EmployeeContracts = new EmployeeContractCollection(organization.Persons.SelectMany(x => x.EmployeeContracts).ToList(), this);
            OrgGroups = new OrgGroupCollection(organization.OrgGroups.ToList(), this);
            OrgUnits = new OrgUnitCollection(organization.OrgUnits.ToList(), this);
            People = new PersonCollection(organization.Persons.ToList(), this);
            Procurations = new ProcurationCollection(organization.Procurations.ToList(), this);
            RelationTypes = new RelationTypeCollection(organization.RelationTypes.ToList(), this);
            StaffPositions = new StaffPositionCollection(organization.StaffPositions.ToList(), this);
            Vacations = new VacationCollection(organization.Vacations.ToList(), this);
            WorkCalendar = new WorkCalendar(organization.WorkCalendar);
            Substitutions = new SubstitutionCollection(organization.Substitutions.ToList(), this);
            Relations = new RelationCollection(organization.Relations.ToList(), this);
        }
    }
}
