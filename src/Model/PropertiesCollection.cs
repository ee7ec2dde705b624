/*
 * Read-only, key-indexed view over custom properties, built once from a sequence and enumerated in
 * dictionary order.
 */
namespace OrgStructure.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Extensions;

    /// <summary>
    /// Коллекция произвольных свойств сотрудника
    /// </summary>
    public class PropertiesCollection : IEnumerable<OrgItemProperty>
    {
        internal PropertiesCollection(IEnumerable<OrgItemProperty> items)
        {
            // Keys must be unique and non-null. A duplicate or null key makes ToDictionary throw,
            // so construction fails.
            _items = items.ToDictionary(x => x.Key);
        }

        public int Count => _items.Count;

        /// <summary>
        /// Returns null both for a missing key and for a property whose value is null. Callers
        /// cannot tell the two apart.
        /// </summary>
        public object this[string name] => _items.GetValueOrDefault(name)?.Value;

        public IEnumerator<OrgItemProperty> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Dictionary<string, OrgItemProperty> _items;
    }
}
