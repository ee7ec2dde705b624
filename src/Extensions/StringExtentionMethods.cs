/*
 * String helpers: split text into lexemes, check for null or blank, and test that a string
 * contains every given fragment.
 */
using System.ComponentModel;

namespace OrgStructure.Common.Extensions;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class StringExtentionMethods
{
  private static readonly char[] SpecialChars = [' ', '.', ',', '/', '\\', ';', '-', ':', '–', '—'];

  /// <summary>
  /// "A.B - C" gives ["A","B","C"]; empty pieces between adjacent separators are dropped.
  /// </summary>
  internal static string[] ToLexems(this string self) =>
    self.Split(SpecialChars, StringSplitOptions.RemoveEmptyEntries);

  internal static bool IsNullOrEmpty(this string self) => string.IsNullOrEmpty(self);

  internal static bool IsNullOrWhiteSpace(this string self) => string.IsNullOrWhiteSpace(self);

  /// <summary>
  /// An empty set of values yields true.
  /// </summary>
  internal static bool ContainsAll(this string self, IEnumerable<string> values, StringComparison comparison) =>
    values.All(x => self.Contains(x, comparison));
}
