/*
 * Holds the in-memory organization model built from one OrganizationDTO bundle, together with the
 * collections that expose it. Create runs the private constructor, which fills the collections
 * through a fixed sequence of builders. It then awaits each configured view builder against the
 * finished model and stores the views by key. PeopleCollection changes people in two steps: first
 * it awaits the remote service, and only after that call completes does it rebuild the person's
 * list under the shared UpdateLock. It replaces the property with a new list instead of changing
 * the old one in place. The request classes at the end carry input for create and save operations.
 */
using System.Collections.ObjectModel;
using System.Threading;
using OrgStructure.Builders;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model.Extensions;
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Model;

public sealed class Organization
{
    /// <summary>
    /// Static, so one semaphore with a single slot is shared by every Organization instance.
    /// PeopleCollection passes its local updates through SafeUpdate on this lock.
    /// </summary>
    internal readonly static SemaphoreSlim UpdateLock = new SemaphoreSlim(1);

    #region Properties

    /// <summary>
    /// Remote service that PeopleCollection calls before it changes any local data.
    /// </summary>
    internal readonly Contracts.IOrganizationClientService Service;

    internal OrgStructureApiConfig Config { get; set; }

    /// <summary>
    /// Custom views keyed by each view builder's Key. The dictionary is empty until
    /// BuildCustomViews runs.
    /// </summary>
    public IReadOnlyDictionary<string, object> Views { get; internal set; }


    /// <summary>
    /// Дата и время синхронизации
    /// </summary>
    public DateTime RefreshTime { get; set; }

    /// <summary>
    /// Taken from the bundle. A missing value becomes default(DateTime).
    /// </summary>
    public DateTime VersionTime { get; internal set; }

    public DateTime InitializationTime { get; internal set; }

    /// <summary>
    /// Список структурных единиц
    /// </summary>
    public OrgUnitsCollection OrgUnits { get; internal set; }

    /// <summary>
    /// Список работников
    /// </summary>
    public PeopleCollection People { get; internal set; }

    /// <summary>
    /// Штатное расписание
    /// </summary>
    public StaffPositionCollection StaffPositions { get; internal set; }

    /// <summary>
    /// Назначения на штатные должности
    /// </summary>
    public AppointmentCollection Appointments { get; internal set; }

    /// <summary>
    /// Замещения
    /// </summary>
    public SubstitutionCollection Substitutions { get; internal set; }

    /// <summary>
    /// Группы организационных связей
    /// </summary>
    public OrgGroupCollection OrgGroups { get; set; }

    /// <summary>
    /// Доверенности
    /// </summary>
    public ProcurationCollection Procurations { get; internal set; }

    /// <summary>
    /// Производственный календарь
    /// </summary>
    public WorkCalendar WorkCalendar { get; internal set; }

    /// <summary>
    /// Связи между объектами системы
    /// </summary>
    public RelationCollection Relations { get; internal set; }

    /// <summary>
    /// Типы связей между объектами системы
    /// </summary>
    public RelationTypeCollection RelationTypes { get; internal set; }

    #endregion

    #region Di

    /// <summary>
    /// Plain lookup by id that ignores whether the appointment is active.
    /// </summary>
    public Appointment? FindAppointment(Guid id)
        => Appointments.GetOrDefault(id);

    /// <summary>
    /// Falls back in three steps. First it returns the appointment itself if it is active. If not,
    /// it returns the current appointment on the same staff position. If that is also missing, it
    /// returns the same person's first active appointment in the same org unit with the same post
    /// name, or null.
    /// </summary>
    public Appointment? FindActiveAppointment(Guid appointmentId)
    {
        Appointment appointment = Appointments.GetOrDefault(appointmentId);
        if (appointment.IsActive())
            return appointment;

        return appointment.StaffPosition.Appointment
               ?? appointment.Person.Appointments.Where(x => x.IsActive())
                   .Where(x => x.StaffPosition.OrgUnit == appointment.StaffPosition.OrgUnit)
                   .FirstOrDefault(x => x.StaffPosition.PostName == appointment.StaffPosition.PostName);
    }

    #endregion

    /// <summary>
    /// Custom views are built only after the constructor has run every model builder, so view
    /// builders see a complete organization. A full garbage collection is then forced before the
    /// instance is returned.
    /// </summary>
    internal static async Task<Organization> Create(OrganizationDTO bundle, Contracts.IOrganizationClientService service, OrgStructureApiConfig config)
    {
        Organization org = new Organization(bundle, service, config);
        await org.BuildCustomViews(config.ViewBuilders);
        GC.Collect();
        return org;
    }

    /// <summary>
    /// Views is pointed at the new dictionary before the loop, and builders are awaited one at a
    /// time. A later builder can therefore read views added by earlier ones. Two builders with the
    /// same Key make Dictionary.Add throw.
    /// </summary>
    private async Task BuildCustomViews(IEnumerable<IOrganizationViewBuilder> viewBuilders)
    {
        Dictionary<string, object> views = new Dictionary<string, object>();
        Views = views;

        foreach (var builder in viewBuilders)
        {
            var view = await builder.Build(this);
            views.Add(builder.Key, view);
        }
    }

    /// <summary>
    /// The builders run one after another in the listed order, each receiving this instance and the
    /// same bundle. A builder can use whatever earlier builders have already set. Reordering the
    /// list changes what is available to each step.
    /// </summary>
    private Organization(OrganizationDTO bundle, Contracts.IOrganizationClientService service, OrgStructureApiConfig config)
    {
        this.Service = service;

        // RefreshTime and InitializationTime both use local time.
        RefreshTime = DateTime.Now;
        VersionTime = bundle.VersionTime.GetValueOrDefault();
        InitializationTime = DateTime.Now;
        Config = config;
        Views = new Dictionary<string, object>();

        foreach (var builder in new List<IOrganizationBuilder>()
                 {
                     new WorkCalendarBuilder(),
                     new OrgUnitBuilder(),
                     new StaffPositionBuilder(),
                     new PersonBuilder(),
                     new AppointmentBuilder(),
                     new OrgUnitParentAndChildrenBuilder(),
                     new SubstitutionBuilder(),
                     new RootOrgUnitBuilder(),
                     new ProcurationBuilder(),
                     new OrgGroupBuilder(),
                     new RelationTypeBuilder(),
                     new RelationBuilder(),
                     new SubordinationBuilder(),
                     new FavouriteBuilder()
                 })
        {
            builder.Build(this, bundle);
        }
    }
}

public sealed class OrgUnitsCollection : BaseCollection<OrgUnit>
{
    /// <summary>
    /// Keeps units whose Level is among the given levels and sorts them by Name. A null array or an
    /// empty array both give an empty list.
    /// </summary>
    public IReadOnlyList<OrgUnit> OrgUnitsByLevel(params OrgUnitLevel[] levels)
    {
        var result = new List<OrgUnit>();
        if (levels == null)
            return new ReadOnlyCollection<OrgUnit>(result);

        foreach (var orgUnit in this)
        {
            if (levels.Contains(orgUnit.Level))
                result.Add(orgUnit);
        }

        return new ReadOnlyCollection<OrgUnit>(result.OrderBy(x => x.Name).ToList());
    }

    internal OrgUnitsCollection(IEnumerable<OrgUnit> items, Organization organization)
        : base(items, organization)
    {
    }
}

public sealed class PeopleCollection : BaseCollection<Person>
{
    /// <summary>
    /// Login lookup ignores case, using an ordinal comparison.
    /// </summary>
    readonly Dictionary<string, Person> _itemsMapByDomainLogin = new Dictionary<string, Person>(StringComparer.OrdinalIgnoreCase); //"domain\user"
    /// <summary>
    /// Tabel number lookup uses the default comparer, so it is case-sensitive.
    /// </summary>
    readonly Dictionary<string, Person> _itemsMapByTabelNumber = new Dictionary<string, Person>();


    public Person? GetByDomainLogin(string domainLogin) => _itemsMapByDomainLogin.GetOrDefault(domainLogin);
    public Person? GetByDomainTabelNumber(string tabelNumber) => _itemsMapByTabelNumber.GetOrDefault(tabelNumber);

    /// <summary>
    /// Recomputed and re-sorted on every access.
    /// </summary>
    public IReadOnlyList<Person> OrderedByFullName => this.OrderBy(x => x.GetFullName()).ToList().AsReadOnly();

    internal PeopleCollection(IReadOnlyCollection<Person> items, Organization organization)
        : base(items, organization)
    {
        // People with a null or empty login are left out. When two people share a login, the later
        // one in items wins.
        foreach (var person in items)
        {
            if (!person.DomainLogin.IsNullOrEmpty())
                _itemsMapByDomainLogin[person.DomainLogin!] = person;
        }
        foreach (var person in items)
        {
            // Only null tabel numbers are skipped, so an empty string is indexed. Duplicates
            // resolve to the later person.
            if (person.TabelNumber != null)
                _itemsMapByTabelNumber[person.TabelNumber] = person;
        }
    }

    /// <summary>
    /// The service call comes first. If it throws, the person's local signatures stay unchanged.
    /// The DTO sends only ids, while the local DigitalSignature keeps the Organization object
    /// itself.
    /// </summary>
    public async Task AddDigitalSignature(AddDigitalSignatureRequest request)
    {
        var serviceRequest = new NewDigitalSignatureDTO()
        {
            Id = request.Id,
            SerialNumber = request.SerialNumber,
            PersonId = request.Person.Id,
            ValidFromDate = request.ValidFromDate,
            ValidToDate = request.ValidToDate,
            CertificateOwner = request.CertificateOwner,
            OrganizationId = request.Organization?.Id,
        };

        await Organization.Service.AddDigitalSignature(serviceRequest);

        // Copies the list, appends the new signature and assigns the copy back. Code already
        // holding the old list never sees it change.
        await Organization.UpdateLock.SafeUpdate(() =>
        {
            var person = request.Person;
            List<DigitalSignature> digitalSignatures = person.DigitalSignatures.ToList();
            digitalSignatures.Add(new DigitalSignature
            {
                Id = request.Id,
                SerialNumber = request.SerialNumber,
                ValidFromDate = request.ValidFromDate,
                ValidToDate = request.ValidToDate,
                CertificateOwner = request.CertificateOwner,
                Organization = request.Organization
            });
            person.DigitalSignatures = digitalSignatures;
        });
    }

    public async Task RemoveDigitalSignature(Person person, DigitalSignature digitalSignature)
    {
        // An unknown signature is rejected before anything is sent to the service.
        if (!person.DigitalSignatures.Contains(digitalSignature))
            throw new ArgumentOutOfRangeException(nameof(digitalSignature));

        var serviceRequest = new RemoveDigitalSignatureDTO
        {
            DigitalSignatureId = digitalSignature.Id
        };

        await Organization.Service.RemoveDigitalSignature(serviceRequest);

        await Organization.UpdateLock.SafeUpdate(() =>
        {
            List<DigitalSignature> digitalSignatures = person.DigitalSignatures.ToList();
            // List.Remove drops only the first matching element.
            digitalSignatures.Remove(digitalSignature);
            person.DigitalSignatures = digitalSignatures;
        });
    }

    public async Task SaveFacsimile(SaveFacsimileRequest request)
    {
        // ValueText is allowed only for Text facsimiles. A Signature request that carries text is
        // rejected before the service call.
        if (request.ValueText is not null && request.ValueType is not FacsimileValueType.Text)
            throw new ArgumentOutOfRangeException(nameof(request.ValueText));

        var serviceRequest = new SaveFacsimileDTO()
        {
            PersonId = request.Person.Id,
            ValueType = request.ValueType,
            ValueText = request.ValueText,
            Value = request.Value,
            Baseline = request.Baseline,
            Height = request.Height,
            Width = request.Width
        };

        await Organization.Service.SaveFacsimile(serviceRequest);

        await Organization.UpdateLock.SafeUpdate(() =>
        {
            var person = request.Person;
            var facsimile = new Facsimile
            {
                ValueType = request.ValueType,
                ValueText = request.ValueText,
                Value = request.Value,
                Baseline = request.Baseline,
                Height = request.Height,
                Width = request.Width
            };

            var facsimiles = person.Facsimiles.ToList();

            switch (facsimile.ValueType)
            {
                // A person keeps at most one Signature, so any existing Signature facsimile is
                // removed before the new one is added.
                case FacsimileValueType.Signature:
                    facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Signature);
                    facsimiles.Add(facsimile);
                    break;
                // Text facsimiles are unique by text. Saving "Approved" replaces an existing
                // "Approved" entry and leaves "Rejected" in place.
                case FacsimileValueType.Text:
                    facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Text && x.ValueText! == facsimile.ValueText);
                    facsimiles.Add(facsimile);
                    break;
            }

            person.Facsimiles = facsimiles;
        });
    }

    public async Task RemoveFacsimile(RemoveFacsimileRequest request)
    {
        // Removing a Text facsimile needs its text to identify which one, so blank or null text is
        // rejected.
        if (request.ValueType is FacsimileValueType.Text && request.ValueText.IsNullOrWhiteSpace())
            throw new ArgumentOutOfRangeException(nameof(request));

        var serviceRequest = new RemoveFacsimileDTO()
        {
            PersonId = request.Person.Id,
            ValueType = request.ValueType,
            ValueText = request.ValueText
        };

        await Organization.Service.RemoveFacsimile(serviceRequest);

        await Organization.UpdateLock.SafeUpdate(() =>
        {
            var person = request.Person;
            var facsimiles = person.Facsimiles.ToList();
            // Signature removal clears every Signature entry. Text removal clears only the entries
            // whose text equals the request's text.
            if (request.ValueType is FacsimileValueType.Signature)
                facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Signature);
            if (request.ValueType is FacsimileValueType.Text)
                facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Text && x.ValueText! == request.ValueText);

            person.Facsimiles = facsimiles;
        });
    }
}

public sealed class CreateProcurationRequest
{
    /// <summary>
    /// A new Guid is generated for each request unless the caller sets one.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string? Number { get; set; }
    public string? InternalNumber { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public Guid? ProofFileId { get; set; }
    public Guid? GranterSignatureFileId { get; set; }
    public DigitalSignature? DigitalSignature { get; set; }
    public OrgUnit? GranterOrganization { get; set; }
    public Person? Granter { get; set; }
    public Person? Proxy { get; set; }
    /// <summary>
    /// Defaults to an empty array rather than null.
    /// </summary>
    public ProcurationAuthorityDTO[] Authorities { get; set; } = Array.Empty<ProcurationAuthorityDTO>();
    public Person[]? AccessList { get; set; }
}

public sealed class CreateSubstitutionRequest
{
    public Guid PersonId { get; set; }
    public Guid AppointmentId { get; set; }
    /// <summary>
    /// A new Guid is generated for each request unless the caller sets one.
    /// </summary>
    public Guid SubstitutionId { get; set; } = Guid.NewGuid();
    public string? Reason { get; set; }
    public string? OrderNumber { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public Guid? CreatorPersonId { get; set; }
    public Guid? BatchId { get; set; }
    public bool CanAccessSecurityClassificationDocuments { get; set; }
}

/// <summary>
/// Input for PeopleCollection.SaveFacsimile, which rejects a non-null ValueText unless ValueType is
/// Text.
/// </summary>
public class SaveFacsimileRequest
{
    public Person Person { get; set; }
    public FacsimileValueType ValueType { get; set; }
    public string? ValueText { get; set; }
    public byte[]? Value { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public double Baseline { get; set; }
}
