/*
 * Says whether a facsimile value is a signature or text.
 */
namespace OrgStructure.Model;

public enum FacsimileValueType
{
    Signature,
    Text
}
