/*
 * Sends an organization modification batch as JSON in a POST to the update endpoint, using the
 * HttpClient held by the base client service.
 */
namespace OrgStructure
{
    using System.Net.Http;
    using System.Threading.Tasks;
    using Contracts;

    internal sealed class OrganizationModificationClientService : OrganizationClientService, IOrganizationClientService
    {
        public async Task Update(OrganizationModificationDTO bundle)
        {
            await HttpClient.SafePostJsonAsync("OrganizationModificationClientService/Update", bundle);
        }

        /// <summary>
        /// Internal constructor, so only this assembly can create the service, and it must supply
        /// the HttpClient.
        /// </summary>
        internal OrganizationModificationClientService(HttpClient httpClient) : base(httpClient)
        {
        }
    }
}
