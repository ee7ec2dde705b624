/*
 * Tells the search engine how to index StaffPosition records: each is keyed by its Id, open to any
 * holder, and carries a fixed type token, a post-name token and an org-unit token.
 */
using OrgStructure.Model;
using Salazki.SearchEngine;

namespace OrgStructure.Search;

public class StaffPositionDeffinition : DocumentDefinition<StaffPosition>
{
    public override void Build(IDocumentDefinitionBuilder<StaffPosition> builder)
    {
        builder
            .Id(x => x.Id)
            .Tokens(BuildTokenDefinitions)
            .Holders(_ => HoldersList.Any)
            .Build(this);
    }

    private IEnumerable<ITokenDefinitionBuilder<StaffPosition>> BuildTokenDefinitions(
        ITokenDefinitionsBuilder<StaffPosition> builder)
    {
        yield return builder.Token("OrgStructureItem").Value(x => OrgStructureItem.StaffPosition);

        yield return builder
            .Token(OrgStructureSearchTokens.StaffPosition.PostName)
            .Value(x => x.Appointment?.IsActive() == true ? null : x)
            .String(x => x.PostName)
            .Terms(x => x.PostName)
            .Guid(x => x.Id, true)
            .DisplayName("Штатная единица")
            .SortByStringValue();

        yield return builder
            .Token(OrgStructureSearchTokens.StaffPosition.OrgUnitId)
            .Value(x => x.OrgUnit.Id);
    }
}
