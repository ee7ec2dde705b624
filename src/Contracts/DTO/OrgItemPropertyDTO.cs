/*
 * Read-only key/value pair for one custom property; the constructor is the only place both are
 * set.
 */
namespace OrgStructure.Contracts.DTO
{
    public class OrgItemPropertyDTO
    {
        public OrgItemPropertyDTO(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public object Value { get; }
    }
}
