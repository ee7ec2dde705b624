/*
 * Describes how an OrgGroup is indexed. Its Id becomes the document id, a marker token tags it as
 * an org group item, and a Name token carries both the name string and its terms, with the Any
 * holders list.
 */
using System;
using System.Collections.Generic;
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Search;

public class OrgGroupDefinition : Salazki.SearchEngine.DocumentDefinition<OrgStructure.Model.OrgGroups.OrgGroup>
{
	/// <inheritdoc />
	public override void Build(Salazki.SearchEngine.IDocumentDefinitionBuilder<OrgStructure.Model.OrgGroups.OrgGroup> builder)
	{
		builder.Id(x => x.Id)
				.Tokens(BuildTokenDefinitions)
				.Holders(_ => Salazki.SearchEngine.HoldersList.Any)
				.Build(this);
	}

	private IEnumerable<Salazki.SearchEngine.ITokenDefinitionBuilder<OrgStructure.Model.OrgGroups.OrgGroup>> BuildTokenDefinitions(Salazki.SearchEngine.ITokenDefinitionsBuilder<OrgStructure.Model.OrgGroups.OrgGroup> builder)
	{
		yield return builder.Token("OrgStructureItem").Value(x => OrgStructureItem.OrgGroup);
		yield return builder.Token(OrgStructureSearchTokens.OrgGroup.Name).Value(x => x).String(x => x.Name).Terms(x => x.Name);
	}
}
