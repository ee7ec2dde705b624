/*
 * Chooses one of three caller-supplied word forms for an integer from its last two digits, and can
 * pack an integer into a Guid. All quantity overloads compute an index with the private digit rule
 * and then pick the matching entry from the caller's variants.
 */
using System;

namespace Demands;

public static class IntExtensions
{
    #region Methods
    #region Public
    public static string ToQuantity(this int source, params string[] variants) => ToFormattedQuantity(source, null, variants);
    public static string ToQuantity(this int source, bool includeNumber, params string[] variants) => ToFormattedQuantity(source, null, includeNumber, variants);
    public static string ToFormattedQuantity(this int source, string? format, params string[] variants)
    {
        var variant = GetVariantsNumber(source);
        return (variant < variants.Length) ? (source.ToString(format) + " " + variants[variant]) : source.ToString(format);
    }
    public static string ToFormattedQuantity(this int source, string? format, bool includeNumber, params string[] variants)
    {
        var variant = GetVariantsNumber(source);
        // If fewer variants are given than the index needs, only the number is returned, whatever
        // includeNumber says.
        if (variant >= variants.Length) return source.ToString(format);
        return includeNumber ? (source.ToString(format) + " " + variants[variant]) : (variants[variant] ?? "");
    }

    public static Guid ToGuid(this int self)
    {
        byte[] b = new byte[16];
        // The int's four bytes, in the platform's byte order, fill the start of the Guid, and the
        // remaining twelve stay zero.
        BitConverter.GetBytes(self).CopyTo(b, 0);
        return new Guid(b);
    }
    #endregion
    #region Private
    /// <summary>
    /// 21 gives 0, 23 gives 1, and 12 or 5 give 2; negative values always give 2 because the
    /// remainder is negative.
    /// </summary>
    private static int GetVariantsNumber(int n) => (n % 10 == 1 && n % 100 != 11 ? 0 : n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2);
    #endregion
    #endregion
}
