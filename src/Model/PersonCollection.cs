/*
 * Builds Person objects from person records through the shared base collection and adds lookups by
 * domain login and by tabel number. Each lookup uses a case-insensitive map from key to Id, which
 * is built from the raw records on first use and cached, and then resolves the Id through
 * GetOrDefault.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model.Extensions;

namespace OrgStructure.Model;

public sealed class PersonCollection : BaseCollection<Person, PersonDTO>
{
	private readonly Lazy<IReadOnlyDictionary<string, Guid>> _modelIdsByDomainLoginMap;

	private readonly Lazy<IReadOnlyDictionary<string, Guid>> _modelIdsByTabelNumberMap;

	/// <summary>
	/// An unknown login gives Guid.Empty from GetValueOrDefault, and that value is then passed to
	/// GetOrDefault.
	/// </summary>
	public Person? GetByDomainLogin(string domainLogin)
	{
		return GetOrDefault(_modelIdsByDomainLoginMap.Value.GetValueOrDefault(domainLogin));
	}

	public Person? GetByDomainTabelNumber(string tabelNumber)
	{
		return GetOrDefault(_modelIdsByTabelNumberMap.Value.GetValueOrDefault(tabelNumber));
	}

	public IReadOnlyList<Person> OrderedByFullName
	{
		get
		{
			// Sorted again on every read, so each access returns a new list.
			List<Person> list = new List<Person>();
			list.AddRange(this.OrderBy(x => x.GetFullName()));
			return new ReadonlyListDecorator<Person>(list);
		}
	}

	private IReadOnlyDictionary<string, Guid> BuildDomainLoginMap()
	{
		Dictionary<string, Guid> dictionary = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
		foreach (PersonDTO record in base.Records)
		{
			if (!record.DomainLogin.IsNullOrEmpty())
			{
				// Later records overwrite earlier ones with the same key, ignoring case, so
				// duplicates resolve to the last record; empty logins are skipped, while the tabel
				// map skips only nulls.
				dictionary[record.DomainLogin] = record.Id;
			}
		}

		return dictionary;
	}

	private IReadOnlyDictionary<string, Guid> BuildTabelNumberMap()
	{
		Dictionary<string, Guid> dictionary = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
		foreach (PersonDTO record in base.Records)
		{
			if (record.TabelNumber != null)
			{
				dictionary[record.TabelNumber] = record.Id;
			}
		}

		return dictionary;
	}

	internal PersonCollection(IReadOnlyList<PersonDTO> records, IOrgStructure orgStructure)
		: base(records, orgStructure, record => new Person(record, orgStructure), record => record.Id)
	{

		_modelIdsByDomainLoginMap = new Lazy<IReadOnlyDictionary<string, Guid>>(BuildDomainLoginMap);
		_modelIdsByTabelNumberMap = new Lazy<IReadOnlyDictionary<string, Guid>>(BuildTabelNumberMap);
	}
}
