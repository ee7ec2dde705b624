using OrgStructure.Common.DTOs;

namespace OrgStructure.Common.Requests;

/// <summary>
/// What the executor calls; handlers implement it through one of the generic forms.
/// </summary>
public interface IRequestHandler
{
    Task<object> ExecuteAsync(IRequestDTO request, CancellationToken ct);
}

public interface IRequestHandler<TRequest> : IRequestHandler
    where TRequest : IRequestDTO
{
}

public interface IRequestHandler<TRequest, TResult> : IRequestHandler
    where TRequest : IRequestDTO
{
    Task<TResult> ExecuteAsync(TRequest request, CancellationToken ct);
}
