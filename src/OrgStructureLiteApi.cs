/*
 * Fetches organization and person data from an org-structure web service. The host comes from a
 * fixed production/test table or from a caller-supplied URL. Person lookups go through one lite
 * client service built in the constructor, and each returned bundle is turned into an Organization
 * before people are picked from it. GetOrganization builds its own HTTP client on every call
 * against the full api path and uses only the stored host.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Web;
using OrgStructure.AdapterContainerLayers;
using OrgStructure.Contracts;
using OrgStructure.DataAccess;
using OrgStructure.Model;

namespace OrgStructure;

public class OrgStructureLiteApi
{
    /// <summary>
    /// Both enum values have an entry, so the enum-based constructors always find a host. Each URL
    /// ends in a slash, so appended relative paths extend it rather than replace its last segment.
    /// </summary>
    private static readonly Dictionary<HostName, string> Hosts =
        new (HostName Key, string Value)[]
        {
            (HostName.Production, "http://orgstructure2.corp.example/"),
            (HostName.Test, "http://orgstructure.test.example/"),
        }.ToDictionary(x => x.Key, x => x.Value);

    private readonly string _host;
    private readonly OrganizationLiteClientService _organizationLiteClientService;

    /// <summary>
    ///     Оргструктура
    /// </summary>
    public async Task<Organization> GetOrganization()
    {
        var config = new OrgStructureApiConfig().ConnectToHost(_host);
        var httpHandler =
            new HttpClientHandler
            {
                UseDefaultCredentials = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

        // Resolves "api/" against the host: a host ending in "/" gains the segment, while one
        // without it loses its last path segment. No client-application header is added here,
        // unlike the lite client.
        var httpClient = new HttpClient(httpHandler)
        {
            BaseAddress = new Uri(new Uri(config.Host), "api/"),
        };

        httpClient.DefaultRequestHeaders.Add(RequestHeaders.ClientVersion,
            typeof(OrgStructureApi).Assembly.GetName().Version!.ToString(3));
        
        var service = new OrganizationModificationClientService(httpClient);
        var bundle = await service.LoadOrganization();
        var organization = await Organization.Create(bundle, service, config);

        return organization;
    }

    /// <summary>
    ///     Оргструктура
    /// </summary>
    public async Task<Person?> GetPersonById(Guid? id)
    {
        if (!id.HasValue)
            return null;

        var personBundle = await _organizationLiteClientService.LoadPersonBundleById(id.Value);
        var organization = await Organization.Create(personBundle);

        // Takes the first person in the bundle; a bundle with no people gives null.
        var person = organization.People.FirstOrDefault();

        return person;
    }

    /// <summary>
    ///     Оргструктура
    /// </summary>
    public async Task<Person?> GetPersonBySid(byte[]? sid)
    {
        if (sid == null || sid.Length == 0)
            return null;

        // Empty arrays are returned above, so this string is never empty; the bytes {1, 2, 3}
        // become "AQID".
        var sidBase64String = Convert.ToBase64String(sid);

        var personBundle = await _organizationLiteClientService.LoadPersonBundleBySid(sidBase64String);
        var organization = await Organization.Create(personBundle);

        var person = organization.People.FirstOrDefault();

        return person;
    }

    /// <summary>
    /// Оргструктура
    /// </summary>
    public async Task<List<Person>> GetPersons()
    {
        var personsBundle = await _organizationLiteClientService.LoadPersonsBundle();
        var organization = await Organization.Create(personsBundle);

        var persons = organization.People.ToList();

        return persons;
    }

    public OrgStructureLiteApi(string clientApplicationName)
        : this(Hosts[HostName.Production], clientApplicationName)
    {
    }

    public OrgStructureLiteApi(HostName hostName, string clientApplicationName)
        : this(Hosts[hostName], clientApplicationName)
    {
    }
    
    public OrgStructureLiteApi(string host, string clientApplicationName)
    {
        // Only null is rejected here; a string that is not an absolute URI fails later, when the
        // client service parses it with new Uri.
        if (host == null) throw new ArgumentNullException("Не указан host web сервиса");
        if (clientApplicationName == null) throw new ArgumentNullException("Не указан clientApplicationName");
        _host = host;
        _organizationLiteClientService = new OrganizationLiteClientService(host, clientApplicationName);
    }

    public enum HostName
    {
        Test,
        Production
    }
}
