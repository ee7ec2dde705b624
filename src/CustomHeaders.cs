/*
 * Holds the custom header name used for the app version.
 */
namespace OrgStructure;

internal static class CustomHeaders
{
    public const string AppVersion = "App-Version";
}
