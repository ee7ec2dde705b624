/*
 * Declares a single asynchronous operation that accepts a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure;

public interface IOrgStructureTaskRunner
{
    /// <summary>
    /// The returned task lets callers await completion.
    /// </summary>
    Task RunAfterLoad(CancellationToken ct);
}
