namespace OrgStructure.Common.Requests;

/// <summary>
/// Gives the pipelines registered for a request type, in the order of registration.
/// </summary>
public class RequestPipelineResolver(IEnumerable<RequestPipelineDescriptor> descriptors)
{
    private readonly ILookup<Type, Type> _pipelines = descriptors.ToLookup(x => x.RequestType, x => x.PipelineType);

    public IEnumerable<Type> Resolve(Type requestType) => _pipelines[requestType];
}
