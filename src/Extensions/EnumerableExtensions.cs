using System.ComponentModel;

namespace OrgStructure.Common.Extensions;

[EditorBrowsable(EditorBrowsableState.Never)]
static class EnumerableExtensions
{
    /// <summary>
    /// Execute an Action for every item in a collection
    /// </summary>
    /// <typeparam name="T">The type of elements in the Collection</typeparam>
    /// <param name="collection">Enumerable to execute the Args on</param>
    /// <param name="action">Action to execute</param>
    /// <returns>Original Enumerable</returns>
    public static IEnumerable<T> ForEach<T>(this IEnumerable<T>? collection, Action<T> action)
    {
        // The action is checked even when the collection is null.
        if (action is null)
            throw new ArgumentNullException(nameof(action));

        if (collection is not null)
        {
            foreach (T item in collection)
            {
                action(item);
            }
        }

        // Enumeration is eager, so the returned sequence was already iterated once; a null
        // collection is returned as null.
        return collection!;
    }
}
