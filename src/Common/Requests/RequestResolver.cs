namespace OrgStructure.Common.Requests;

/// <summary>
/// Finds a request's handler by the RequestName it was registered under.
/// </summary>
public class RequestResolver(IEnumerable<RequestDescriptor> descriptors)
{
    private readonly Dictionary<string, RequestDescriptor> _descriptors = descriptors.ToDictionary(x => x.RequestName);

    public RequestDescriptor Resolve(string requestName)
        => _descriptors.TryGetValue(requestName, out var descriptor)
            ? descriptor
            : throw new InvalidOperationException($"Не найден обработчик запроса {requestName}");
}
