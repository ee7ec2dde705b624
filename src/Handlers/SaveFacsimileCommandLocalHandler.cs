/*
 * Adds a facsimile to one person of the locally loaded organization and returns the result as a
 * new organization object. The handler first validates the request and finds the person by Id. It
 * then rebuilds that person's facsimile list according to the value type. Finally,
 * with-expressions produce new organization and person records that carry the new list.
 */
using OrgStructure.Contracts.Commands.Facsimiles;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Handlers
{
    internal class SaveFacsimileCommandLocalHandler : CommandLocalHandler<SaveFacsimileCommandApiDto>
    {

        private IOrgStructureExecutor _executor;
        public SaveFacsimileCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }

        public override async Task<OrganizationDTO> ExecuteAsync(SaveFacsimileCommandApiDto request, CancellationToken ct)
        {
            // Only Text facsimiles may carry ValueText; any other type with text is rejected
            // before the organization is loaded.
            if(request.Facsimile.ValueText != null && request.Facsimile.ValueType != FacsimileValueType.Text)
            {
                throw new ArgumentOutOfRangeException(nameof(request.Facsimile.ValueText));
            }

            var org = await _executor.LoadOrganization();

            var person = org.Persons.FirstOrDefault(x => x.Id == request.Facsimile.PersonId);
            // An unknown person Id yields null instead of an exception.
            if (person == null)
            {
                return null;
            }

            var facsimile = new FacsimileDTO()
            {
                ValueType = request.Facsimile.ValueType,
                ValueText = request.Facsimile.ValueText,
                Value = request.Facsimile.Value,
                Baseline = request.Facsimile.Baseline,
                Height = request.Facsimile.Height,
                Width = request.Facsimile.Width,
            };

            // For Signature, any earlier signature is dropped, so a person keeps at most one. For
            // Text, a facsimile with the same text is replaced. A value type that matches no case
            // leaves the list unchanged.
            var facsimiles = person.Facsimiles.ToList();
            switch (request.Facsimile.ValueType)
            {
                case FacsimileValueType.Signature:
                    // удаляем предыдущую сигнатуру.
                    facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Signature);
                    facsimiles.Add(facsimile);
                    break;

                case FacsimileValueType.Text:
                    // удаляем точный дубликат
                    facsimiles.RemoveAll(x => x.ValueType == FacsimileValueType.Text && x.ValueText == facsimile.ValueText);
                    facsimiles.Add(facsimile);
                    break;
            }

            // Only the person with the matching Id is swapped for the updated copy, and every
            // other person keeps its place in the array.
            return org with
            {
                Persons = org.Persons.Select(x => x.Id == person.Id ? person with
                {
                    Facsimiles = facsimiles.ToArray(),
                } : x)
                .ToArray(),
            };
        }
    }
}
