/*
 * Holds two thread-safe, initially empty maps from a Guid to read-only collections of staff
 * positions.
 */
namespace OrgStructure.Model;

using System.Collections.Concurrent;

internal class StaffPositionCache
{
    /// <summary>
    /// Settable, so a whole map can be replaced, not only its entries.
    /// </summary>
    internal ConcurrentDictionary<Guid, IReadOnlyCollection<StaffPosition>> Subordinates { get; set; }

    internal ConcurrentDictionary<Guid, IReadOnlyCollection<StaffPosition>> Supervisors { get; set; }

    internal StaffPositionCache()
    {
        this.Subordinates = new ConcurrentDictionary<Guid, IReadOnlyCollection<StaffPosition>>();
        this.Supervisors = new ConcurrentDictionary<Guid, IReadOnlyCollection<StaffPosition>>();
    }
}
