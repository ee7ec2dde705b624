/*
 * Dispatches a command in three steps. Its request name picks a descriptor, the container supplies
 * the handler, and the pipelines registered for the request type wrap that handler as nested
 * delegates.
 */
using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Common.DTOs;

namespace OrgStructure.Common.Requests;

/// <summary>
/// Resolves a request's handler and pipelines from the container and runs them; the first
/// registered pipeline is the outermost. Exceptions reach the caller as thrown.
/// </summary>
public abstract class RequestExecutor<TQuery, TCommand>
    where TQuery : IQueryDTO
    where TCommand : ICommandDTO
{
    private readonly RequestResolver _requestResolver;
    private readonly IServiceProvider _serviceProvider;
    private readonly RequestPipelineResolver _pipelineResolver;

    protected RequestExecutor(RequestResolver requestResolver, IServiceProvider serviceProvider, RequestPipelineResolver pipelineResolver)
    {
        _requestResolver = requestResolver;
        _serviceProvider = serviceProvider;
        _pipelineResolver = pipelineResolver;
    }

    public Task<object> ExecuteCommand(TCommand command, CancellationToken ct)
    {
        // An unknown request name throws InvalidOperationException from RequestResolver before any
        // handler is resolved.
        var descriptor = _requestResolver.Resolve(command.RequestName);
        var handler = (IRequestHandler)_serviceProvider.GetRequiredService(descriptor.HandlerType);

        Func<Task<object>> next = () => handler.ExecuteAsync(command, ct);
        // Wrapping in reverse makes the first registered pipeline the last wrap. With pipelines A
        // then B, the call runs A, then B, then the handler.
        foreach (var pipelineType in _pipelineResolver.Resolve(descriptor.RequestType).Reverse())
        {
            var pipeline = (IRequestPipeline)_serviceProvider.GetRequiredService(pipelineType);
            // Fresh copy for this pass; a closure over next itself would call its own replacement
            // once next is reassigned.
            var inner = next;
            next = () => pipeline.ExecuteAsync(command, inner, ct);
        }

        return next();
    }
}
