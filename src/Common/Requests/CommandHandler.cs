/*
 * Base for command handlers: subclasses write the typed ExecuteAsync, and the untyped interface
 * method casts the request to TCommand and boxes the result.
 */
using OrgStructure.Common.DTOs;

namespace OrgStructure.Common.Requests;

public abstract class CommandHandler<TCommand, TResult> : IRequestHandler<TCommand, TResult>
    where TCommand : class, ICommandDTO, new()
{
    public abstract Task<TResult> ExecuteAsync(TCommand request, CancellationToken ct);

    async Task<object> IRequestHandler.ExecuteAsync(IRequestDTO request, CancellationToken ct)
        => await ExecuteAsync((TCommand)request, ct);
}
