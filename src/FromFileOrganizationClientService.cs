/*
 * Serves organization data from a local JSON file and keeps later edits in memory only.
 * LoadOrganization must run first: it reads and deserializes the whole file into _organization,
 * which the substitution, favorite and relation methods then read, so calling one of those earlier
 * fails on a null reference. Those edits rebuild the affected array and assign it back to the same
 * object, so a caller still holding the DTO returned by LoadOrganization sees the changes. Nothing
 * is written back to the file, and a later LoadOrganization discards all edits by reading the file
 * again.
 */
using Newtonsoft.Json;
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.OrgGroups;

namespace OrgStructure
{
    internal sealed class FromFileOrganizationClientService : IOrganizationClientService
    {
        private readonly string _filePath;
        /// <summary>
        /// Shared state for all editing methods: null until LoadOrganization runs, then replaced
        /// wholesale on each reload.
        /// </summary>
        private OrganizationDTO _organization;

        public FromFileOrganizationClientService(string filePath)
        {
            _filePath = filePath;
        }

        public async Task<OrganizationDTO> LoadOrganization(DateTime? versionTime, CancellationToken ct)
        {
            _organization = JsonConvert.DeserializeObject<OrganizationDTO>(await File.ReadAllTextAsync(_filePath, ct));
            // Overwrites any VersionTime stored in the file with the local clock, so the stamp
            // shows when the file was read.
            _organization.VersionTime = DateTime.Now;
            return _organization;
        }

        /// <summary>
        /// Uses the caller's SubstitutionId as the new Id instead of generating one, and returns
        /// that same value. No duplicate check is made, so adding the same Id twice leaves two
        /// entries.
        /// </summary>
        public Task<Guid> CreateSubstitution(NewSubstitutionDTO substitution)
        {
            var substitutionDto = new SubstitutionDTO
            {
                Id = substitution.SubstitutionId,
                PersonId = substitution.PersonId,
                AppointmentId = substitution.AppointmentId,
                From = substitution.From,
                To = substitution.To,
                OrderNumber = substitution.OrderNumber,
                Reason = substitution.Reason,
                CreatorPersonId = substitution.CreatorPersonId,
                BatchId = substitution.BatchId
            };

            // Copy to a list, append, and assign a new array, because the array held by the DTO
            // cannot grow in place.
            var substitutions = _organization.Substitutions.ToList();
            substitutions.Add(substitutionDto);
            _organization.Substitutions = substitutions.ToArray();

            return Task.FromResult(substitutionDto.Id);
        }

        public Task CreateSubstitutions(NewSubstitutionsDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task RemoveSubstitution(RemoveSubstitutionDTO dto)
        {
            var substitutions = _organization.Substitutions.ToList();

            // Only the first entry with a matching Id is removed; an unknown Id leaves the array
            // untouched.
            var substitutionForDelete = substitutions.FirstOrDefault(x => x.Id == dto.SubstitutionId);
            if (substitutionForDelete != null)
            {
                substitutions.Remove(substitutionForDelete);
                _organization.Substitutions = substitutions.ToArray();
            }

            return Task.CompletedTask;
        }

        public Task RemoveSubstitutions(RemoveSubstitutionsDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task AddFavoriteItem(FavoriteItemDTO dto)
        {
            var favorites = _organization.Favorites.ToList();

            // A favorite counts as a duplicate when PersonId, FavoriteOrgUnitId and
            // FavoritePersonId all match; a duplicate is silently ignored.
            var item = favorites.Where(x => x.PersonId == dto.PersonId)
                                .Where(x => x.FavoriteOrgUnitId == dto.FavoriteOrgUnitId)
                                .Where(x => x.FavoritePersonId == dto.FavoritePersonId)
                                .FirstOrDefault();

            if (item == null)
            {
                // Stores the caller's dto object itself, not a copy, so later changes to that
                // object show up in the organization.
                favorites.Add(dto);
                _organization.Favorites = favorites.ToArray();
            }

            return Task.CompletedTask;
        }

        public Task RemoveFavoriteItem(FavoriteItemDTO dto)
        {
            var favorites = _organization.Favorites.ToList();

            // Matches on the same three fields as AddFavoriteItem, so an item can be removed by
            // passing an equal-valued dto rather than the same instance.
            var itemToDelete = favorites.Where(x => x.PersonId == dto.PersonId)
                                .Where(x => x.FavoriteOrgUnitId == dto.FavoriteOrgUnitId)
                                .Where(x => x.FavoritePersonId == dto.FavoritePersonId)
                                .FirstOrDefault();

            if (itemToDelete != null)
            {
                favorites.Remove(itemToDelete);
                _organization.Favorites = favorites.ToArray();
            }

            return Task.CompletedTask;
        }

        public Task CreateRelationType(RelationTypeDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task UpdateRelations(RelationModificationDTO dto)
        {
            // Removal runs before addition, so a relation whose Id is in both lists ends up
            // present. Union uses the relation type's default equality and drops entries equal
            // under it. Example: relations A and B, RelationsIdsToRemove = [B], RelationsToAdd =
            // [C] gives A and C.
            _organization.Relations = _organization.Relations
                                                   .Where(x => !dto.RelationsIdsToRemove.Contains(x.Id))
                                                   .Union(dto.RelationsToAdd)
                                                   .ToArray();

            return Task.CompletedTask;
        }

        public Task CreateProcuration(NewProcurationDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task DeactivateProcuration(DeactivateProcurationDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task ActivateProcuration(ActivateProcurationDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task AddDigitalSignature(NewDigitalSignatureDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task RemoveDigitalSignature(RemoveDigitalSignatureDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task CreateOrgGroup(OrgGroupDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task DeleteOrgGroup(OrgGroupDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task EditOrgGroup(OrgGroupDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task SaveFacsimile(SaveFacsimileDTO dto)
        {
            return Task.CompletedTask;
        }

        public Task RemoveFacsimile(RemoveFacsimileDTO dto)
        {
            return Task.CompletedTask;
        }
    }
}
