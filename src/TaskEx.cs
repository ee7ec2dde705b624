/*
 * Blocks the calling thread until an async delegate finishes, returning its result or rethrowing
 * its failure. The delegate is started from a task created by Task.Factory.StartNew, and a
 * TaskCompletionSource carries the outcome back.
 */
namespace OrgStructure
{
    internal static class TaskEx
    {
        internal static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            var tcs = new TaskCompletionSource<TResult>();

            // The Task<Task> returned by StartNew is discarded; completion and errors reach the
            // caller only through tcs.
            Task.Factory.StartNew<Task>(async () =>
            {
                try
                {
                    TResult result = await func();
                    tcs.TrySetResult(result);
                }
                catch (Exception exception)
                {
                    tcs.TrySetException(exception);
                }
            });

            // Blocks here; a failure in func arrives wrapped in an AggregateException, and
            // cancellation arrives the same way since it is caught like any other exception.
            return tcs.Task.Result;
        }

        internal static void RunSync(Func<Task> func)
        {
            // Boolean is only a placeholder result; the value is discarded after the wait.
            var tcs = new TaskCompletionSource<Boolean>();

            Task.Factory.StartNew<Task>(async () =>
            {
                try
                {
                    await func();
                    tcs.TrySetResult(true);
                }
                catch (Exception exception)
                {
                    tcs.TrySetException(exception);
                }
            });

            Boolean _ = tcs.Task.Result;
        }
    }
}
