// Stand-in for the Salazki search engine library: how documents and their tokens are defined.
// Only the members OrgStructure calls.
namespace Salazki.SearchEngine;

public abstract class DocumentDefinition<T>
{
    internal Func<T, Guid> GetId;
    internal List<Action<T, DocumentEntry>> Writers;

    public abstract void Build(IDocumentDefinitionBuilder<T> builder);
}

// This stand-in checks no access rights, so the holders of a document are not kept.
public static class HoldersList
{
    public static readonly Guid[] Any = [];
}

public interface IDocumentDefinitionBuilder<T>
{
    IDocumentDefinitionBuilder<T> Id(Func<T, Guid> getId);
    IDocumentDefinitionBuilder<T> Holders(Func<T, IEnumerable<Guid>> getHolders);
    IDocumentDefinitionBuilder<T> Tokens(Func<ITokenDefinitionsBuilder<T>, IEnumerable<ITokenDefinitionBuilder<T>>> build);
    IDocumentDefinitionBuilder<T> Component<TComponent>(Action<ComponentDefinitionBuilder<T, TComponent>> build);
    void Build(DocumentDefinition<T> definition);
}

public interface ITokenDefinitionsBuilder<T>
{
    TokenBuilder<T> Token(string name);
    TokenBuilder<T> TextToken(string name);
}

public interface ITokenDefinitionBuilder<T>
{
}

public interface ITokenDefinitionBuilder<TValue, T> : ITokenDefinitionBuilder<T>
{
    /// <param name="asTerms">The string's words are searchable terms too.</param>
    ITokenDefinitionBuilder<TValue, T> String(Func<TValue, string> get, bool asTerms = false);
    ITokenDefinitionBuilder<TValue, T> Number(Func<TValue, long> get);
    /// <param name="asTerms">The guid's text is a searchable term too.</param>
    ITokenDefinitionBuilder<TValue, T> Guid(Func<TValue, System.Guid> get, bool asTerms = false);
    ITokenDefinitionBuilder<TValue, T> Terms(Func<TValue, IEnumerable<string>> get);
    ITokenDefinitionBuilder<TValue, T> Terms(Func<TValue, Term> get);
    ITokenDefinitionBuilder<TValue, T> DisplayName(string displayName);
    /// <summary>Ranked results with equal scores are ordered by this token's first string.</summary>
    ITokenDefinitionBuilder<TValue, T> SortByStringValue();
    ITokenDefinitionBuilder<TValue, T> KnownValues(TValue[] values);
}

/// <summary>One searchable piece of text; it matches by its words.</summary>
public readonly record struct Term(string Text)
{
    public static implicit operator Term(string text) => new(text);
}

public sealed class TokenBuilder<T>
{
    private readonly string _name;

    internal TokenBuilder(string name) => _name = name;

    public ITokenDefinitionBuilder<TValue, T> Value<TValue>(Func<T, TValue> get) => new TokenDefinitionBuilder<TValue, T>(_name, x => [get(x)]);

    public ITokenDefinitionBuilder<TValue, T> Values<TValue>(Func<T, IEnumerable<TValue>> get) => new TokenDefinitionBuilder<TValue, T>(_name, get);
}

public sealed class ComponentDefinitionBuilder<T, TComponent>
{
    internal Func<T, bool> SkipItem = _ => false;
    internal Func<T, TComponent> GetComponent;
    internal List<Action<TComponent, DocumentEntry>> Writers = [];

    public ComponentDefinitionBuilder<T, TComponent> Skip(Func<T, bool> skip) { SkipItem = skip; return this; }

    public ComponentDefinitionBuilder<T, TComponent> Get(Func<T, TComponent> get) { GetComponent = get; return this; }

    public ComponentDefinitionBuilder<T, TComponent> Tokens(Func<ITokenDefinitionsBuilder<TComponent>, IEnumerable<ITokenDefinitionBuilder<TComponent>>> build)
    {
        Writers.AddRange(TokenDefinitionsBuilder<TComponent>.Writers(build));
        return this;
    }
}

internal sealed class DocumentDefinitionBuilder<T> : IDocumentDefinitionBuilder<T>
{
    private Func<T, Guid> _getId;
    private readonly List<Action<T, DocumentEntry>> _writers = [];

    public IDocumentDefinitionBuilder<T> Id(Func<T, Guid> getId) { _getId = getId; return this; }

    public IDocumentDefinitionBuilder<T> Holders(Func<T, IEnumerable<Guid>> getHolders) => this;

    public IDocumentDefinitionBuilder<T> Tokens(Func<ITokenDefinitionsBuilder<T>, IEnumerable<ITokenDefinitionBuilder<T>>> build)
    {
        _writers.AddRange(TokenDefinitionsBuilder<T>.Writers(build));
        return this;
    }

    public IDocumentDefinitionBuilder<T> Component<TComponent>(Action<ComponentDefinitionBuilder<T, TComponent>> build)
    {
        var component = new ComponentDefinitionBuilder<T, TComponent>();
        build(component);
        _writers.Add((item, document) =>
        {
            if (component.SkipItem(item)) return;
            var value = component.GetComponent(item);
            component.Writers.ForEach(write => write(value, document));
        });
        return this;
    }

    public void Build(DocumentDefinition<T> definition)
    {
        definition.GetId = _getId;
        definition.Writers = _writers;
    }
}

internal sealed class TokenDefinitionsBuilder<T> : ITokenDefinitionsBuilder<T>
{
    public TokenBuilder<T> Token(string name) => new(name);

    // A text value is a string, and strings are indexed as strings and terms.
    public TokenBuilder<T> TextToken(string name) => new(name);

    internal static IEnumerable<Action<T, DocumentEntry>> Writers(Func<ITokenDefinitionsBuilder<T>, IEnumerable<ITokenDefinitionBuilder<T>>> build)
        => build(new TokenDefinitionsBuilder<T>()).Cast<TokenWriter<T>>().Select(x => (Action<T, DocumentEntry>)x.Write).ToList();
}

internal abstract class TokenWriter<T>
{
    internal abstract void Write(T item, DocumentEntry document);
}

internal sealed class TokenDefinitionBuilder<TValue, T> : TokenWriter<T>, ITokenDefinitionBuilder<TValue, T>
{
    private readonly string _name;
    private readonly Func<T, IEnumerable<TValue>> _getValues;
    private readonly List<Action<TValue, TokenData>> _extractors = [];
    private bool _sortByString;

    internal TokenDefinitionBuilder(string name, Func<T, IEnumerable<TValue>> getValues)
    {
        _name = name;
        _getValues = getValues;
    }

    public ITokenDefinitionBuilder<TValue, T> String(Func<TValue, string> get, bool asTerms = false) => Add((v, d) =>
    {
        if (get(v) is not { } text) return;
        d.Strings.Add(text);
        if (asTerms) d.AddTerms(text);
    });

    public ITokenDefinitionBuilder<TValue, T> Number(Func<TValue, long> get) => Add((v, d) => d.Numbers.Add(get(v)));

    public ITokenDefinitionBuilder<TValue, T> Guid(Func<TValue, System.Guid> get, bool asTerms = false) => Add((v, d) =>
    {
        d.Guids.Add(get(v));
        if (asTerms) d.AddTerms(get(v).ToString());
    });

    public ITokenDefinitionBuilder<TValue, T> Terms(Func<TValue, IEnumerable<string>> get) => Add((v, d) =>
    {
        foreach (var text in get(v) ?? []) d.AddTerms(text);
    });

    public ITokenDefinitionBuilder<TValue, T> Terms(Func<TValue, Term> get) => Add((v, d) => d.AddTerms(get(v).Text));

    // Display names and known values serve a search form; nothing here reads them, so neither is kept.
    public ITokenDefinitionBuilder<TValue, T> DisplayName(string displayName) => this;

    public ITokenDefinitionBuilder<TValue, T> SortByStringValue() { _sortByString = true; return this; }

    public ITokenDefinitionBuilder<TValue, T> KnownValues(TValue[] values) => this;

    private TokenDefinitionBuilder<TValue, T> Add(Action<TValue, TokenData> extractor) { _extractors.Add(extractor); return this; }

    // A null value indexes nothing; a value itself is kept when it is a number, enum, flag, guid or string.
    internal override void Write(T item, DocumentEntry document)
    {
        foreach (var value in _getValues(item) ?? [])
        {
            if (value is null) continue;
            var data = document.Token(_name);
            switch (value)
            {
                case Enum or bool or int or long: data.Numbers.Add(Convert.ToInt64(value)); break;
                case System.Guid guid: data.Guids.Add(guid); break;
                case string text: data.Strings.Add(text); data.AddTerms(text); break;
            }
            _extractors.ForEach(extract => extract(value, data));
            if (_sortByString && document.SortKey is null && data.Strings.Count > 0)
                document.SortKey = data.Strings[0];
        }
    }
}
