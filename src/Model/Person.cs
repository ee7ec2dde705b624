/*
 * Represents one person as a read-only view over a PersonDTO record tied to the shared
 * IOrgStructure. Simple properties read the record directly. Derived values are each computed by a
 * Build or Collect method on first access and then cached: parsed identifiers, cleaned phone and
 * location lists, and links to the appointments, procurations, vacations, contracts and signatures
 * found in the org structure. Favorites and facsimiles are changed by sending commands through the
 * org structure's executor factory, and the favorite sets are updated locally after each command
 * succeeds.
 */
using System.Text.RegularExpressions;
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.Commands.Facsimiles;
using OrgStructure.Contracts.Commands.Favorites;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Model;

public sealed partial class Person : IOrgItem, IHaveId
{
	/// <summary>
	/// Holds the favorite people itself, and FavoritePeople hands out this same set, so changes
	/// made by AddToFavorite and RemoveFromFavorite show through it even after that cache is built.
	/// </summary>
	internal HashSet<Person> InternalFavoritePeople { get; } = new HashSet<Person>();

	internal HashSet<OrgUnit> InternalFavoriteOrgUnits { get; } = new HashSet<OrgUnit>();

	internal Procuration[] InternalGranterProcurations { get; set; } = [];


	internal Procuration[] InternalProxyProcurations { get; set; } = [];


	/// <summary>
	/// Can be set from within the assembly after construction; HasAvatarCrop and AvatarCropUrl read
	/// it on every access, so unlike the Lazy values they follow later changes.
	/// </summary>
	internal string? AvatarCropETag { get; set; }

	/// <summary>
	/// Matches a "ф" that starts a word and is not followed by "акс" or "он", so "факс", "телефон"
	/// and letters inside other words are left untouched while the short form is expanded.
	/// </summary>
	private static readonly Regex _shortFaxRegex = new Regex(@"\bф(?!(акс|он))", RegexOptions.Compiled);

	private readonly PersonDTO _record;

	/// <summary>
	/// Each Lazy below uses the default thread-safe mode: its factory runs at most once, and the
	/// result, or the exception the factory throws, is cached for the life of this object, so later
	/// changes in the org structure are not seen.
	/// </summary>
	private readonly Lazy<Sid?> _domainSid;

	private readonly Lazy<byte[]?> _cardPassCode;

	private readonly Lazy<IReadOnlyList<Appointment>> _appointments;

	private readonly Lazy<Appointment?> _mainAppointment;

	private readonly Lazy<IReadOnlyCollection<Procuration>> _granterProcurations;

	private readonly Lazy<IReadOnlyCollection<Procuration>> _proxyProcurations;

	private readonly Lazy<IReadOnlyCollection<Person>> _favoritePeople;

	private readonly Lazy<IReadOnlyCollection<OrgUnit>> _favoriteOrgUnits;

	private readonly Lazy<IReadOnlyCollection<Vacation>> _vacations;

	private readonly Lazy<IReadOnlyCollection<Certificate>> _certificates;

	private readonly Lazy<IReadOnlyCollection<EmployeeContract>> _employeeContracts;

	private readonly Lazy<IReadOnlyCollection<DigitalSignature>> _digitalSignatures;

	private readonly Lazy<IReadOnlyCollection<Facsimile>> _facsimiles;

	private readonly Lazy<IReadOnlyList<string>> _locations;

	private readonly Lazy<IReadOnlyList<string>> _phones;

	private readonly Lazy<PersonPropertiesCollection> _properties;

	public string ExternalId => _record.ExternalId;

	public string Login => _record.Login;

	public Guid? DomainId => _record.DomainId;

	public string DomainLogin => _record.DomainLogin;

	public Sid? DomainSid => _domainSid.Value;

	public string FirstName => _record.FirstName;

	public string MiddleName => _record.MiddleName;

	public string LastName => _record.LastName;

	[Obsolete("Используйте AuthEmail")]
	public string Email => _record.Email;

	public string AuthEmail => _record.AuthEmail;

	public IReadOnlyList<string> Emails => _record.Emails;

	public IReadOnlyList<string> Locations => _locations.Value;

	public IReadOnlyList<string> Phones => _phones.Value;

	public string TabelNumber => _record.TabelNumber;

	public string Snils => _record.Snils;

	public Gender Gender => _record.Gender;

	public SecurityClearance SecurityClearance => _record.SecurityClearance;

	public DateTime? DateOfBirth => _record.DateOfBirth;

	public byte[]? CardPassCode => _cardPassCode.Value;

	public IReadOnlyList<Appointment> Appointments => _appointments.Value;

	public Appointment? MainAppointment => _mainAppointment.Value;

	public IReadOnlyCollection<Procuration> GranterProcurations => _granterProcurations.Value;

	public IReadOnlyCollection<Procuration> ProxyProcurations => _proxyProcurations.Value;

	public IReadOnlyCollection<Person> FavoritePeople => _favoritePeople.Value;

	public IReadOnlyCollection<OrgUnit> FavoriteOrgUnits => _favoriteOrgUnits.Value;

	public IReadOnlyCollection<Vacation> Vacations => _vacations.Value;

	public IReadOnlyCollection<Certificate> Certificates => _certificates.Value;

	public IReadOnlyCollection<EmployeeContract> EmployeeContracts => _employeeContracts.Value;

	public IReadOnlyCollection<DigitalSignature> DigitalSignatures => _digitalSignatures.Value;

	public IReadOnlyCollection<Facsimile> Facsimiles => _facsimiles.Value;

	public PersonPropertiesCollection Properties => _properties.Value;

	public bool HasAvatarCrop => AvatarCropETag != null;

	public string? AvatarCropUrl
	{
		get
		{
			if (AvatarCropETag == null)
			{
				return null;
			}

			// The relative path is resolved against Config.Host by standard Uri rules, so a host
			// path without a trailing slash loses its last segment.
			return new Uri(OrgStructure.Config.Host, $"avatar/crop/person/?id={Id}&etag={AvatarCropETag}").ToString();
		}
	}

	public IOrgStructure OrgStructure { get; }

	public OrgItemType OrgItemType => OrgItemType.Person;

	public Guid Id => _record.Id;

	/// <summary>
	/// Only stores the record and wires up the lazy factories, so building many people does no
	/// searching until a derived property is read.
	/// </summary>
	internal Person(PersonDTO record, IOrgStructure orgStructure)
	{
		_record = record;
		OrgStructure = orgStructure;
		AvatarCropETag = record.AvatarCropETag;
		_domainSid = new Lazy<Sid?>(BuildSid);
		_cardPassCode = new Lazy<byte[]?>(BuildCardPassCode);
		_phones = new Lazy<IReadOnlyList<string>>(CollectPhones);
		_locations = new Lazy<IReadOnlyList<string>>(CollectLocations);
		_appointments = new Lazy<IReadOnlyList<Appointment>>(CollectAppointments);
		_mainAppointment = new Lazy<Appointment?>(FindMainAppointment);
		_granterProcurations = new Lazy<IReadOnlyCollection<Procuration>>(CollectGranterProcurations);
		_proxyProcurations = new Lazy<IReadOnlyCollection<Procuration>>(CollectProxyProcurations);
		_favoritePeople = new Lazy<IReadOnlyCollection<Person>>(CollectFavoritePeople);
		_favoriteOrgUnits = new Lazy<IReadOnlyCollection<OrgUnit>>(CollectFavoriteOrgUnits);
		_vacations = new Lazy<IReadOnlyCollection<Vacation>>(CollectVacations);
		_certificates = new Lazy<IReadOnlyCollection<Certificate>>(CollectCertificates);
		_employeeContracts = new Lazy<IReadOnlyCollection<EmployeeContract>>(CollectEmployeeContracts);
		_digitalSignatures = new Lazy<IReadOnlyCollection<DigitalSignature>>(CollectDigitalSignatures);
		_facsimiles = new Lazy<IReadOnlyCollection<Facsimile>>(CollectFacsimile);
		_properties = new Lazy<PersonPropertiesCollection>(CollectProperties);
	}

	/// <summary>
	/// Does nothing when the person is already a favorite; otherwise it sends the add command first
	/// and updates the local set only after the command completes, so a failed or cancelled command
	/// leaves the set unchanged.
	/// </summary>
	public async Task AddToFavorite(Person person, CancellationToken ct = default(CancellationToken))
	{
		if (InternalFavoritePeople.Contains(person))
		{
			return;
		}

		await OrgStructure.GetExecutorFactory().ExecuteCommand(new AddFavoriteItemCommandApiDto(new FavoriteItemDTO
		{
			PersonId = Id,
			FavoritePersonId = person.Id
		}), ct);
		InternalFavoritePeople.Add(person);
	}

	public async Task AddToFavorite(OrgUnit orgUnit, CancellationToken ct = default(CancellationToken))
	{
		if (InternalFavoriteOrgUnits.Contains(orgUnit))
		{
			return;
		}

		await OrgStructure.GetExecutorFactory().ExecuteCommand(new AddFavoriteItemCommandApiDto(new FavoriteItemDTO
		{
			PersonId = Id,
			FavoriteOrgUnitId = orgUnit.Id
		}), ct);
		InternalFavoriteOrgUnits.Add(orgUnit);
	}

	/// <summary>
	/// Works like AddToFavorite in reverse: returns early when the person is not a favorite, and
	/// removes locally only after the remove command completes.
	/// </summary>
	public async Task RemoveFromFavorite(Person person, CancellationToken ct = default(CancellationToken))
	{
		if (!InternalFavoritePeople.Contains(person))
		{
			return;
		}

		await OrgStructure.GetExecutorFactory().ExecuteCommand(new RemoveFavoriteItemCommandApiDto(new FavoriteItemDTO
		{
			PersonId = Id,
			FavoritePersonId = person.Id
		}), ct);
		InternalFavoritePeople.Remove(person);
	}

	public async Task RemoveFromFavorite(OrgUnit orgUnit, CancellationToken ct = default(CancellationToken))
	{
		if (!InternalFavoriteOrgUnits.Contains(orgUnit))
		{
			return;
		}

		await OrgStructure.GetExecutorFactory().ExecuteCommand(new RemoveFavoriteItemCommandApiDto(new FavoriteItemDTO
		{
			PersonId = Id,
			FavoriteOrgUnitId = orgUnit.Id
		}), ct);
		InternalFavoriteOrgUnits.Remove(orgUnit);
	}

	/// <summary>
	/// Only sends the command; the cached Facsimiles list, if already read, does not change.
	/// </summary>
	public async Task AddFacsimile(SaveFacsimileDTO facsimile, CancellationToken ct = default(CancellationToken))
	{
		await OrgStructure.GetExecutorFactory().ExecuteCommand(new SaveFacsimileCommandApiDto(facsimile), ct);
	}

	public async Task RemoveFacsimile(RemoveFacsimileDTO facsimile, CancellationToken ct = default(CancellationToken))
	{
		await OrgStructure.GetExecutorFactory().ExecuteCommand(new RemoveFacsimileCommandApiDto(facsimile), ct);
	}

	public override string ToString()
	{
		return this.GetFullName();
	}

	private Sid? BuildSid()
	{
		if (_record.Base64DomainSid != null)
		{
			return new Sid(_record.Base64DomainSid);
		}

		return null;
	}

	/// <summary>
	/// Decodes the record's Base64 text; invalid text throws a FormatException on the first read of
	/// CardPassCode, and that exception is cached and rethrown on later reads.
	/// </summary>
	private byte[]? BuildCardPassCode()
	{
		if (_record.Base64CardPassCode != null)
		{
			return Convert.FromBase64String(_record.Base64CardPassCode);
		}

		return null;
	}

	/// <summary>
	/// Scans every appointment in the org structure and keeps those for this person that IsActive
	/// accepts at the time of the first read.
	/// </summary>
	private IReadOnlyList<Appointment> CollectAppointments()
	{
		return (from appointment in OrgStructure.Appointments
			where appointment.Person.Id == Id && appointment.IsActive()
			select appointment).ToList();
	}

	/// <summary>
	/// Looks up the record's MainAppointmentId directly; the result is null when the lookup gives
	/// nothing or the appointment is not active, even if the person has other active appointments.
	/// </summary>
	private Appointment? FindMainAppointment()
	{
		if (OrgStructure.Appointments.GetOrDefault(_record.MainAppointmentId) is { } appointment && appointment.IsActive())
		{
			return appointment;
		}

		return null;
	}

	/// <summary>
	/// Filters all procurations by granter Id; CollectProxyProcurations does the same by proxy Id,
	/// and both return a read-only wrapper over a fresh list.
	/// </summary>
	private IReadOnlyCollection<Procuration> CollectGranterProcurations()
	{
		List<Procuration> list = new List<Procuration>();
		list.AddRange(OrgStructure.Procurations.Where((Procuration x) => x.Granter.Id == Id));
		return new ReadonlyListDecorator<Procuration>(list);
	}

	private IReadOnlyCollection<Procuration> CollectProxyProcurations()
	{
		List<Procuration> list = new List<Procuration>();
		list.AddRange(OrgStructure.Procurations.Where((Procuration x) => x.Proxy.Id == Id));
		return new ReadonlyListDecorator<Procuration>(list);
	}

	private IReadOnlyCollection<Person> CollectFavoritePeople() => InternalFavoritePeople;

	private IReadOnlyCollection<OrgUnit> CollectFavoriteOrgUnits() => InternalFavoriteOrgUnits;

	/// <summary>
	/// Scans all vacations in the org structure for this person's Id, with no activity filter.
	/// </summary>
	private IReadOnlyCollection<Vacation> CollectVacations()
	{
		return (from x in OrgStructure.Vacations
			where x.Person.Id == Id
			select x).ToList();
	}

	/// <summary>
	/// Builds new Certificate objects from the record and orders them with the newest issue date
	/// first.
	/// </summary>
	private IReadOnlyCollection<Certificate> CollectCertificates()
	{
		return _record.Certificates.Select((CertificateDTO x) => new Certificate(x, OrgStructure)).OrderByDescending((Certificate x) => x.IssueDate)
			.ToList();
	}

	/// <summary>
	/// Unlike certificates and facsimiles, contracts and digital signatures are not built here;
	/// they are fetched by Id from the shared org structure collections, so the same instances are
	/// returned.
	/// </summary>
	private IReadOnlyCollection<EmployeeContract> CollectEmployeeContracts()
	{
		return _record.EmployeeContracts.Select((EmployeeContractDTO x) => OrgStructure.EmployeeContracts[x.Id]).ToList();
	}

	private IReadOnlyCollection<DigitalSignature> CollectDigitalSignatures()
	{
		return (from x in _record.DigitalSignatures
			select OrgStructure.DigitalSignatures[x.Id]).ToList();
	}

	private IReadOnlyCollection<Facsimile> CollectFacsimile()
	{
		return _record.Facsimiles.Select((FacsimileDTO x) => new Facsimile(x, OrgStructure)).ToList();
	}

	private PersonPropertiesCollection CollectProperties()
	{
		return new PersonPropertiesCollection(_record.Properties.Select((OrgItemPropertyDTO x) => new OrgItemProperty { Key = x.Key, Value = x.Value }));
	}

	/// <summary>
	/// Expands abbreviations in each location, for example "корп. 2, к. 101" becomes "корпус 2,
	/// кабинет 101"; replacing "к." first does no harm, because "корп." does not contain it.
	/// </summary>
	private IReadOnlyList<string> CollectLocations()
	{
		// A null list gives an empty result rather than null.
		if (_record.Locations == null)
		{
			return [];
		}

		return (from x in _record.Locations
			select x.Replace("к.", "кабинет").Replace("корп.", "корпус")).ToList();
	}

	/// <summary>
	/// Expands short fax marks in each phone string and then splits it on semicolons, so one record
	/// entry can give several items; for example "123; ф 456" gives "123" and " факс 456", and the
	/// space stays because nothing is trimmed.
	/// </summary>
	private IReadOnlyList<string> CollectPhones()
	{
		if (_record.Phones != null)
		{
			return (from x in _record.Phones
				from y in _shortFaxRegex.Replace(x, "факс").Split(';')
				select y).ToList();
		}

		return [];
	}
}
