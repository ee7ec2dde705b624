// Stand-in for the Salazki search engine library: queries, their text form and how they match.
// Text form: `*` (every document), `Token = 5` or `Token = <guid>` (a value), `Token1,Token2 ~ "words"`
// (every word starts or occurs in a term of one of the tokens), joined by `&`, `|` and parentheses.
using System.Globalization;
using System.Text.RegularExpressions;

namespace Salazki.SearchEngine;

public abstract class Query
{
    public static Query AllwaysQuery { get; } = new Always();

    public static Query Build(Func<QueryableDocument, Query> build) => build(new QueryableDocument());

    // A null query matches nothing: `q & null` is null.
    public static Query operator &(Query left, Query right) => left is null || right is null ? null : new Binary(left, right, false);

    /// <summary>Null for a blank text.</summary>
    public static Query Parse(string text) => string.IsNullOrWhiteSpace(text) ? null : new Parser(text).ParseAll();

    /// <summary>Null when the document does not match, else how well it does (more is better).</summary>
    internal abstract double? Score(DocumentEntry document);

    internal static string[] Words(string text)
        => text is null ? [] : Regex.Matches(text.ToLowerInvariant(), @"[\p{L}\p{N}]+").Select(x => x.Value).ToArray();

    public sealed class QueryableDocument
    {
        internal QueryableDocument() { }

        public QueryableToken Token(string name) => new(name);

        /// <summary>Null when the text has no words.</summary>
        public Query MeetsTerm(string text, params string[] tokens) => Words(text) is { Length: > 0 } words ? new TermQuery(tokens, words) : null;
    }

    public sealed class QueryableToken
    {
        private readonly string _name;

        internal QueryableToken(string name) => _name = name;

        public Query ValueEquals(long value) => new ValueQuery(_name, value);
    }

    private sealed class Always : Query
    {
        internal override double? Score(DocumentEntry document) => 0;
        public override string ToString() => "*";
    }

    private sealed class Binary(Query left, Query right, bool or) : Query
    {
        internal override double? Score(DocumentEntry document)
        {
            double? l = left.Score(document), r = right.Score(document);
            return !or ? l + r : l is null ? r : r is null ? l : l + r;
        }

        public override string ToString() => or ? $"{left} | {right}" : $"{Wrap(left)} & {Wrap(right)}";

        private static string Wrap(Query query) => query is Binary { IsOr: true } ? $"({query})" : query.ToString();

        private bool IsOr => or;
    }

    private sealed class ValueQuery(string token, object value) : Query
    {
        internal override double? Score(DocumentEntry document)
            => document.Tokens.TryGetValue(token, out var data) && (value is Guid guid ? data.Guids.Contains(guid) : data.Numbers.Contains((long)value)) ? 0 : null;

        public override string ToString() => $"{token} = {Convert.ToString(value, CultureInfo.InvariantCulture)}";
    }

    private sealed class TermQuery(string[] tokens, string[] words) : Query
    {
        // Per word the best term counts: 1 for the same word, up to 1 for a term it begins, 0.25 for one it is inside.
        internal override double? Score(DocumentEntry document)
        {
            double total = 0;
            foreach (var word in words)
            {
                var best = tokens.SelectMany(x => document.Tokens.GetValueOrDefault(x)?.Terms ?? [])
                    .Select(term => term == word ? 1 : term.StartsWith(word, StringComparison.Ordinal) ? 0.5 + 0.5 * word.Length / term.Length
                        : term.Contains(word, StringComparison.Ordinal) ? 0.25 : 0)
                    .DefaultIfEmpty().Max();
                if (best == 0) return null;
                total += best;
            }
            return total;
        }

        public override string ToString() => $"{string.Join(",", tokens)} ~ \"{string.Join(" ", words)}\"";
    }

    private sealed class Parser(string text)
    {
        private int _position;

        internal Query ParseAll()
        {
            var query = ParseOr();
            return Peek() == '\0' ? query : throw Error("end");
        }

        private Query ParseOr()
        {
            var query = ParseAnd();
            while (Skip('|')) query = new Binary(query, ParseAnd(), true);
            return query;
        }

        private Query ParseAnd()
        {
            var query = ParsePrimary();
            while (Skip('&')) query = new Binary(query, ParsePrimary(), false);
            return query;
        }

        private Query ParsePrimary()
        {
            if (Skip('*')) return AllwaysQuery;
            if (Skip('('))
            {
                var query = ParseOr();
                return Skip(')') ? query : throw Error("')'");
            }
            var tokens = new List<string> { Read(c => char.IsLetterOrDigit(c) || c is '.' or '_') };
            while (Skip(',')) tokens.Add(Read(c => char.IsLetterOrDigit(c) || c is '.' or '_'));
            if (Skip('='))
            {
                var literal = Read(c => !char.IsWhiteSpace(c) && c is not ('(' or ')' or '&' or '|'));
                return new ValueQuery(tokens[0], Guid.TryParse(literal, out var guid) ? (object)guid : long.Parse(literal, CultureInfo.InvariantCulture));
            }
            if (!Skip('~') || !Skip('"')) throw Error("'~ \"'");
            var end = text.IndexOf('"', _position);
            if (end < 0) throw Error("'\"'");
            var words = Words(text[_position..end]);
            _position = end + 1;
            return new TermQuery(tokens.ToArray(), words);
        }

        private char Peek()
        {
            while (_position < text.Length && char.IsWhiteSpace(text[_position])) _position++;
            return _position < text.Length ? text[_position] : '\0';
        }

        private bool Skip(char c)
        {
            if (Peek() != c) return false;
            _position++;
            return true;
        }

        private string Read(Func<char, bool> accept)
        {
            Peek();
            var start = _position;
            while (_position < text.Length && accept(text[_position])) _position++;
            return _position > start ? text[start.._position] : throw Error("a name or value");
        }

        private FormatException Error(string expected) => new($"{expected} expected at {_position} in query: {text}");
    }
}
