using System.Collections;

namespace OrgStructure.Common.Extensions;

/// <summary>
/// Read-only view of a list; callers cannot cast it back to the list and change it.
/// </summary>
public class ReadonlyListDecorator<T>(IList<T> list) : IReadOnlyList<T>
{
    private readonly IList<T> _list = list;

    public T this[int index] => _list[index];

    public int Count => _list.Count;

    public IEnumerator<T> GetEnumerator() => _list.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
