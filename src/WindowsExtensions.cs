/*
 * Declares a public static class that has no members.
 */
namespace OrgStructure
{
    public static class WindowsExtensions
    {
    }
}
