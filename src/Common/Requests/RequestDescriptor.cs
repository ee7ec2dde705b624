namespace OrgStructure.Common.Requests;

/// <summary>
/// Binds a request type, by its short name, to the handler that serves it.
/// </summary>
public class RequestDescriptor
{
    public string RequestName { get; init; }
    public Type RequestType { get; init; }
    public Type HandlerType { get; init; }
}
