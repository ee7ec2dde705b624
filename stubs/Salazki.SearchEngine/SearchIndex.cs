// Stand-in for the Salazki search engine library: an in-memory index, searched and ranked by Query.
namespace Salazki.SearchEngine;

public interface ISearchIndex
{
    ISearchContext GetSearchContext();
}

public interface ISearchContext
{
    Task<IReadOnlyList<IDocumentEntry>> SearchDocuments(SearchDocumentsRequest request, CancellationToken ct = default);

    /// <summary>Best matches first; equal ones by their sort string.</summary>
    Task<IReadOnlyList<IDocumentEntry>> RankedSearchDocuments(Query query, int skip = 0, int take = int.MaxValue);
}

public interface IDocumentEntry
{
    Guid DocumentId { get; }

    TEnum GetTokenEnumValue<TEnum>(string token) where TEnum : struct, Enum;
}

public sealed class SearchDocumentsRequest
{
    public Query SearchQuery { get; set; }
    public int Count { get; set; }
    /// <summary>Tokens the entries carry; null for all.</summary>
    public string[] TokensToReturn { get; set; }
}

/// <summary>Filled once, then only read, so one context serves every search.</summary>
public sealed class SearchIndex : ISearchIndex, ISearchContext
{
    private readonly List<DocumentEntry> _documents = [];

    public void Add<T>(DocumentDefinition<T> definition, IEnumerable<T> items)
    {
        definition.Build(new DocumentDefinitionBuilder<T>());
        foreach (var item in items)
        {
            var document = new DocumentEntry(definition.GetId(item));
            definition.Writers.ForEach(write => write(item, document));
            _documents.Add(document);
        }
    }

    public ISearchContext GetSearchContext() => this;

    public Task<IReadOnlyList<IDocumentEntry>> SearchDocuments(SearchDocumentsRequest request, CancellationToken ct = default)
    {
        ct.ThrowIfCancellationRequested();
        return Task.FromResult<IReadOnlyList<IDocumentEntry>>(_documents
            .Where(x => request.SearchQuery?.Score(x) is not null)
            .Take(request.Count)
            .Select(x => x.Only(request.TokensToReturn))
            .ToList());
    }

    public Task<IReadOnlyList<IDocumentEntry>> RankedSearchDocuments(Query query, int skip = 0, int take = int.MaxValue)
    {
        return Task.FromResult<IReadOnlyList<IDocumentEntry>>(_documents
            .Select(x => (Document: x, Score: query?.Score(x)))
            .Where(x => x.Score is not null)
            .OrderByDescending(x => x.Score)
            .ThenBy(x => x.Document.SortKey)
            .Skip(skip)
            .Take(take)
            .Select(x => x.Document)
            .ToList());
    }
}

internal sealed class DocumentEntry(Guid id) : IDocumentEntry
{
    internal readonly Dictionary<string, TokenData> Tokens = [];
    internal string SortKey;

    public Guid DocumentId => id;

    public TEnum GetTokenEnumValue<TEnum>(string token) where TEnum : struct, Enum => (TEnum)Enum.ToObject(typeof(TEnum), Tokens[token].Numbers[0]);

    internal TokenData Token(string name) => Tokens.TryGetValue(name, out var data) ? data : Tokens[name] = new();

    internal DocumentEntry Only(string[] tokens)
    {
        if (tokens is null) return this;
        var entry = new DocumentEntry(id) { SortKey = SortKey };
        foreach (var name in tokens)
            if (Tokens.TryGetValue(name, out var data)) entry.Tokens[name] = data;
        return entry;
    }
}

internal sealed class TokenData
{
    internal readonly List<long> Numbers = [];
    internal readonly List<Guid> Guids = [];
    internal readonly List<string> Strings = [];
    internal readonly List<string> Terms = [];

    internal void AddTerms(string text) => Terms.AddRange(Query.Words(text));
}
