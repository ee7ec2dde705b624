/*
 * Async lock built on a one-slot bounded channel: the constructor stores the single permit,
 * WaitAsync reads it out, and Release writes it back, throwing if the slot is already full.
 */
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace OrgStructure.Model;

internal sealed class AsyncGate
{
    private readonly Channel<byte> _permits = Channel.CreateBounded<byte>(1);

    public AsyncGate()
    {
        _ = _permits.Writer.TryWrite(0);
    }

    public async ValueTask WaitAsync(CancellationToken ct = default)
    {
        _ = await _permits.Reader.ReadAsync(ct);
    }

    public void Release()
    {
        if (!_permits.Writer.TryWrite(0)) throw new SemaphoreFullException();
    }
}
