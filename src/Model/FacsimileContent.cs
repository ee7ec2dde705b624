/*
 * Enum for the two kinds of facsimile content, a signature or text.
 */
namespace OrgStructure.Model {
	public enum FacsimileContent {
		Signature, Text
	}
}
