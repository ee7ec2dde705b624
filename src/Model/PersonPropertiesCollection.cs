namespace OrgStructure.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Person-specific kind of keyed property collection. Only this assembly can create one,
    /// through the internal constructor.
    /// </summary>
    public sealed class PersonPropertiesCollection : PropertiesCollection
    {
        internal PersonPropertiesCollection(IEnumerable<OrgItemProperty> items) : base(items)
        {
        }
    }
}
