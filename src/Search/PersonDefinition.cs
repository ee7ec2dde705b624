/*
 * Search definition for Person: each person becomes one document keyed by Id and open to any
 * holder. It carries a kind token and two searchable tokens, which the iterator below yields one
 * at a time to the builder.
 */
using OrgStructure.Model;
using OrgStructure.Model.Extensions;
using Salazki.SearchEngine;

namespace OrgStructure.Search;

/// <summary>
/// Indexes people by name and by the posts of all their appointments, as the fallback search
/// matches them.
/// </summary>
public class PersonDefinition : DocumentDefinition<Person>
{
    public override void Build(IDocumentDefinitionBuilder<Person> builder)
    {
        builder
            .Id(x => x.Id)
            .Tokens(BuildTokenDefinitions)
            .Holders(_ => HoldersList.Any)
            .Build(this);
    }

    private IEnumerable<ITokenDefinitionBuilder<Person>> BuildTokenDefinitions(ITokenDefinitionsBuilder<Person> builder)
    {
        // Tags each person document with OrgStructureItem.Person, so a query can filter by kind.
        yield return builder.Token("OrgStructureItem").Value(x => OrgStructureItem.Person);

        // Each name part is a separate term, so a search by last name alone matches, as the
        // example program does; the full-name string is used for display and sorting.
        yield return builder
            .Token(OrgStructureSearchTokens.Person.FullName)
            .Value(x => x)
            .String(x => x.GetFullName())
            .Terms(x => [x.LastName, x.FirstName, x.MiddleName])
            .DisplayName("ФИО")
            .SortByStringValue();

        // One value per appointment; a person with no appointments has no PostName values and is
        // not found by post.
        yield return builder
            .Token(OrgStructureSearchTokens.Person.PostName)
            .Values(x => x.Appointments.Select(a => a.StaffPosition))
            .String(x => x.PostName)
            .Terms(x => x.PostName)
            .DisplayName("Должность");
    }
}
