/*
 * Outgoing-request handler that, when a token source is configured, awaits a fresh token per
 * request and sends it as the sole Cookie header.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.SignalR
{
    internal sealed class OrganizationRefreshSignalRAuthHandler(OrgStructureOptions config) : DelegatingHandler
    {
        private OrgStructureOptions options = config;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // With no source configured, the request passes through untouched.
            if (options.AuthorizationTokenSource != null)
            {
                string authToken = await options.AuthorizationTokenSource();

                // Removing first replaces any existing cookies rather than appending a second
                // value.
                request.Headers.Remove("Cookie");
                request.Headers.Add("Cookie", "solo_authToken=" + authToken);
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
