namespace OrgStructure
{
    /// <summary>
    /// Header names the client adds to every request to the service.
    /// </summary>
    internal static class RequestHeaders
    {
        /// <summary>
        /// Carries the library's assembly version (three parts, such as 2.4.1) so the server can
        /// tell clients apart.
        /// </summary>
        internal static readonly string ClientVersion = "X-ClientVersion";

        /// <summary>
        /// Names the calling application (the lite API sends it).
        /// </summary>
        internal static readonly string ClientApplicationName = "X-ClientApplicationName";
    }
}
