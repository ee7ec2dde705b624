/*
 * Runs a synchronous update while holding one slot of the semaphore, released even if the update
 * throws.
 */
namespace OrgStructure.Model.Extensions;

internal static class SemaphoreExtensions
{
    public static async Task SafeUpdate(this SemaphoreSlim updateLock, Action update)
    {
        try
        {
            await updateLock.WaitAsync();
            update();
        }
        finally
        {
            updateLock.Release();
        }
    }
}
