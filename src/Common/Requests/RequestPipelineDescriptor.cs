namespace OrgStructure.Common.Requests;

/// <summary>
/// A pipeline that runs around the handler of RequestType.
/// </summary>
public class RequestPipelineDescriptor
{
    public Type RequestType { get; init; }
    public Type PipelineType { get; init; }
}
