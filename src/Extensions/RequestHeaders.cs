/*
 * Holds the name of the HTTP header that carries the client version.
 */
namespace OrgStructure.Extensions
{
    internal static class RequestHeaders
    {
        internal static readonly string ClientVersion = "X-ClientVersion";
    }
}
