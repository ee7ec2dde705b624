/*
 * Caches a value that is either given up front or produced once by an asynchronous factory, so
 * concurrent callers share one computation. GetValue checks a volatile flag, then checks it again
 * under a one-slot semaphore and runs the factory only if it is still needed. Reset clears the
 * flag so the next GetValue recomputes, and WarmUp starts the computation in the background and
 * logs any failure. A factory that throws leaves the flag false, so a later call tries again.
 */
using Microsoft.Extensions.Logging;

namespace OrgStructure.Model
{
    /// <summary>
    /// Асинхронная версия Lazy, реализует многопоточный доступ и результат вычисления ValueFactory кешируется
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AsyncLazy<T>
    {
        private volatile bool _isValueCreated;
        private T _value;

        private readonly Func<CancellationToken, Task<T>> _getValueDelegate;
        private readonly SemaphoreSlim _semaphore;

        public AsyncLazy(T value)
        {
            // No semaphore is created here; because the flag is already set, GetValue never
            // reaches the semaphore and Reset returns early.
            _isValueCreated = true;
            _value = value;
        }

        public AsyncLazy(Func<CancellationToken, Task<T>> getValueDelegate)
        {
            _getValueDelegate = async ct => await getValueDelegate(ct);
            _semaphore = new SemaphoreSlim(1);
        }

        public AsyncLazy(Func<Task<T>> getValueDelegate)
        {
            // With no token the factory runs directly on the caller. With a token, Task.Run lets a
            // token that is cancelled before the task starts cancel the task.
            _getValueDelegate = ct => ct == CancellationToken.None
                ? getValueDelegate()
                : Task.Run(getValueDelegate, ct);
            _semaphore = new SemaphoreSlim(1);
        }

        public bool IsValueCreated => _isValueCreated;

        public T GetValueSync(CancellationToken ct = default)
        {
            return GetValue(ct).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public async Task<T> GetValue(CancellationToken ct = default)
        {
            if (_isValueCreated)
            {
                return _value;
            }

            await _semaphore.WaitAsync(ct);

            try
            {
                if (_isValueCreated)
                {
                    return _value;
                }

                // The value is stored before the flag is set, so a reader that sees the flag also
                // sees the value.
                _value = await _getValueDelegate(ct);
                _isValueCreated = true;

                return _value;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Reset()
        {
            if (_getValueDelegate == null)
            {
                // Ресет игнорируем для простого значения
                return;
            }

            // Fire-and-forget: the flag is cleared only once the semaphore is free, so
            // IsValueCreated can still read true just after Reset returns.
            _ = ResetAsync();
        }

        public void WarmUp(ILogger logger, CancellationToken ct = default)
        {
            Task.Run(async () =>
            {
                try
                {
                    await GetValue(ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    logger.LogDebug($"{nameof(AsyncLazy<T>)} warm-up canceled.");
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"Failed to get {nameof(AsyncLazy<T>)} value");
                }
            }, ct);
        }

        private async Task ResetAsync()
        {
            await _semaphore.WaitAsync();

            _isValueCreated = false;

            _semaphore.Release();
        }
    }
}
