/*
 * HTTP client for the organization web service: each operation maps to one endpoint named
 * OrganizationClientService/<operation> under the client's base address. LoadOrganization is a GET
 * that deserializes the whole organization; every other operation POSTs its dto as JSON through
 * SafePostJsonAsync. A non-success status surfaces as HttpRequestException from
 * EnsureSuccessStatusCode, so server errors reach callers as exceptions. No state is kept beyond
 * the HttpClient, so operations can be called in any order.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Extensions;

namespace OrgStructure
{
    internal sealed class OrganizationClientService
    {
        /// <summary>
        /// Supplied already configured with base address, credentials and headers; this class never
        /// disposes it.
        /// </summary>
        private readonly HttpClient _httpClient;

        internal OrganizationClientService(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct)
        {
            // The query value comes from string interpolation, so it uses the current culture's
            // default date-time text, and a null versionTime sends an empty value. Only this call
            // passes a cancellation token.
            return await _httpClient.SafeGetAsync<OrganizationDTO>($@"{nameof(OrganizationClientService)}/{nameof(LoadOrganization)}?{nameof(versionTime)}={versionTime}", ct);
        }

        public async Task<Guid> CreateSubstitution(NewSubstitutionDTO substitution)
        {
            // The only call that reads a response body: it is deserialized into a Guid and
            // returned.
            return await _httpClient.SafePostJsonAsync<Guid>(@"OrganizationClientService/CreateSubstitution", substitution);
        }

        public async Task RemoveSubstitution(RemoveSubstitutionDTO dto)
        {
            // Endpoint paths are written literally here, while LoadOrganization builds its path
            // with nameof, so renaming a method changes only that one URL.
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/RemoveSubstitution", dto);
        }

        public async Task CreateSubstitutions(NewSubstitutionsDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/CreateSubstitutions", dto);
        }

        public async Task RemoveSubstitutions(RemoveSubstitutionsDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/RemoveSubstitutions", dto);
        }

        public async Task CreateRelationType(RelationTypeDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/CreateRelationType", dto);
        }

        public async Task UpdateRelations(RelationModificationDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/UpdateRelations", dto);
        }

        public async Task AddFavoriteItem(FavoriteItemDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/AddFavoriteItem", dto);
        }

        public async Task RemoveFavoriteItem(FavoriteItemDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/RemoveFavoriteItem", dto);
        }

        public async Task CreateProcuration(NewProcurationDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/CreateProcuration", dto);
        }

        public async Task DeactivateProcuration(DeactivateProcurationDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/DeactivateProcuration", dto);
        }

        public async Task ActivateProcuration(ActivateProcurationDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/ActivateProcuration", dto);
        }

        public async Task AddDigitalSignature(NewDigitalSignatureDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/AddDigitalSignature", dto);
        }

        public async Task RemoveDigitalSignature(RemoveDigitalSignatureDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/RemoveDigitalSignature", dto);
        }

        public async Task CreateOrgGroup(OrgGroupDTO dto)
        {
            // CreateOrgGroup, DeleteOrgGroup and EditOrgGroup all send the same OrgGroupDTO type;
            // only the endpoint tells the server which action to take.
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/CreateOrgGroup", dto);
        }

        public async Task DeleteOrgGroup(OrgGroupDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/DeleteOrgGroup", dto);
        }

        public async Task EditOrgGroup(OrgGroupDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/EditOrgGroup", dto);
        }

        public async Task SaveFacsimile(SaveFacsimileDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/SaveFacsimile", dto);
        }

        public async Task RemoveFacsimile(RemoveFacsimileDTO dto)
        {
            await _httpClient.SafePostJsonAsync(@"OrganizationClientService/RemoveFacsimile", dto);
        }
    }
}
