/*
 * Removes facsimiles from one person according to value type. A Signature request clears every
 * signature facsimile. A Text request clears only text facsimiles whose text equals the requested
 * text. The request is checked before the organization is loaded. The person is then found by id
 * and replaced in a copy of the organization.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.Commands.Facsimiles;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Handlers
{
    internal class RemoveFacsimileCommandLocalHandler : CommandLocalHandler<RemoveFacsimileCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public RemoveFacsimileCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(RemoveFacsimileCommandApiDto request, CancellationToken ct)
        {
            // A Text request whose ValueText is reported blank by IsNullOrWhiteSpace throws before
            // anything is loaded.
            if (request.Facsimile.ValueType == FacsimileValueType.Text
                && request.Facsimile.ValueText.IsNullOrWhiteSpace())
                throw new ArgumentOutOfRangeException(nameof(request.Facsimile));
            
            var org = await _executor.LoadOrganization();

            var person = org.Persons.FirstOrDefault(x => x.Id == request.Facsimile.PersonId);
            // An unknown person id returns the loaded organization unchanged.
            if (person is null)
            {
                return org;
            }

            var facsimiles = person.Facsimiles.ToList();

            // Any other value type leaves the list untouched, but the person is still rebuilt
            // below with an equal set of facsimiles.
            if (request.Facsimile.ValueType == FacsimileValueType.Signature)
            {
                facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Signature);
            }
            else if (request.Facsimile.ValueType == FacsimileValueType.Text)
            {
                // The == comparison is exact ordinal equality, so text that differs only in case
                // or spacing is kept.
                facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Text
                    && x.ValueText == request.Facsimile.ValueText);
            }

            return org with
            {
                Persons = org.Persons.Select(x =>
                        x.Id != person.Id
                            ? x
                            : person with
                            {
                                Facsimiles = facsimiles.ToArray()
                            }
                    )
                    .ToArray()
            };
        }
    }
}
