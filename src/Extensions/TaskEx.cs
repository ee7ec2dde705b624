/*
 * Blocks the caller until an async delegate finishes, returning its result or rethrowing its
 * failure.
 */
namespace OrgStructure.Extensions;

internal static class TaskEx
{
  internal static TResult RunSync<TResult>(Func<Task<TResult>> func)
  {
    var tcs = new TaskCompletionSource<TResult>();

    // Running the delegate on a separate task keeps its awaits from resuming on the caller's
    // blocked context.
    _ = Task.Factory.StartNew(async () =>
    {
      try
      {
        var result = await func();
        tcs.TrySetResult(result);
      }
      catch (Exception e)
      {
        tcs.TrySetException(e);
      }
    });

    // Result blocks, and a failure surfaces wrapped in an AggregateException.
    return tcs.Task.Result;
  }

  internal static void RunSync(Func<Task> func)
  {
    var tcs = new TaskCompletionSource<bool>();

    _ = Task.Factory.StartNew(async () =>
    {
      try
      {
        await func();
        tcs.TrySetResult(true);
      }
      catch (Exception e)
      {
        tcs.TrySetException(e);
      }
    });
    _ = tcs.Task.Result;
  }
}
