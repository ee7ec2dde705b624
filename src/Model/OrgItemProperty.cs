/*
 * Mutable key/value pair for one custom property, stored in property collections by its Key.
 */
namespace OrgStructure.Model
{
    public class OrgItemProperty
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }
}
