using OrgStructure.Common.DTOs;

namespace OrgStructure.Common.Requests;

/// <summary>
/// Runs around a handler: next runs the rest of the chain and gives the handler's result.
/// </summary>
public interface IRequestPipeline
{
    Task<object> ExecuteAsync(IRequestDTO request, Func<Task<object>> next, CancellationToken ct);
}

/// <summary>
/// TRequest is the request type the pipeline is registered for.
/// </summary>
public interface IRequestPipeline<TRequest> : IRequestPipeline
    where TRequest : IRequestDTO
{
}
