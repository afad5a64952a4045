using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Jalronor.Sdk.Localization.Formatting;

/// <summary>
/// Writes an amount of money, given in cents of a currency, in a culture's words.
/// </summary>
/// <remarks>
/// The amount is divided by a hundred to give the figure. The currency is three ASCII letters, as
/// in ISO 4217; a code the culture does not already name as its own is shown with a sign of its
/// own: <em>US$</em> for USD, <em>R$</em> for BRL, and the code itself otherwise, set apart from the
/// figure by a space.
/// </remarks>
public static class MoneyFormatting
{
    /// <summary>
    /// Whole units are detected by the remainder against this.
    /// </summary>
    private const int CentsPerWholeUnit = 100;

    /// <remarks>The length of an ISO 4217 code.</remarks>
    private const int CurrencyCodeLength = 3;

    /// <remarks>The places of cents written unless they are dropped.</remarks>
    private const int PlacesOfCents = 2;

    /// <summary>
    /// A decimal divisor keeps the cents: 1999 / 100m is 19.99, while long division would give 19.
    /// </summary>
    private const decimal CentsPerUnit = CentsPerWholeUnit;

    /// <remarks>
    /// The positive patterns <see cref="NumberFormatInfo.CurrencyPositivePattern"/> is defined for,
    /// each with the space:
    /// <code>
    /// 0: $n     1: n$     2: $ n    3: n $</code>
    /// </remarks>
    private static readonly IReadOnlyDictionary<int, int> PositivePatternsWithAGap =
        new Dictionary<int, int> { [0] = 2, [1] = 3 };

    /// <remarks>
    /// The negative patterns <see cref="NumberFormatInfo.CurrencyNegativePattern"/> is defined for,
    /// each with the space:
    /// <code>
    ///  0: ($n)    1: -$n     2: $-n     3: $n-     4: (n$)    5: -n$     6: n-$     7: n$-
    ///  8: -n $    9: -$ n   10: n $-   11: $ n-   12: $ -n   13: n- $   14: ($ n)   15: (n $)</code>
    /// </remarks>
    private static readonly IReadOnlyDictionary<int, int> NegativePatternsWithAGap =
        new Dictionary<int, int>
        {
            [0] = 14,
            [1] = 9,
            [2] = 12,
            [3] = 11,
            [4] = 15,
            [5] = 8,
            [6] = 13,
            [7] = 10
        };

    /// <summary>
    /// <paramref name="amountInCents"/> of <paramref name="currencyCode"/> in
    /// <paramref name="culture"/>'s words, always with the places of cents.
    /// </summary>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="currencyCode"/> or <paramref name="culture"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// <paramref name="currencyCode"/> is not three ASCII letters, as in ISO 4217.
    /// </exception>
    public static string Written(long amountInCents, string currencyCode, CultureInfo culture) =>
        Written(amountInCents, currencyCode, culture, MoneyPlaces.Always);

    /// <summary>
    /// <paramref name="amountInCents"/> of <paramref name="currencyCode"/> in
    /// <paramref name="culture"/>'s words, the places of cents written as <paramref name="places"/> says.
    /// </summary>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="currencyCode"/> or <paramref name="culture"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// <paramref name="currencyCode"/> is not three ASCII letters, as in ISO 4217.
    /// </exception>
    public static string Written(
        long amountInCents,
        string currencyCode,
        CultureInfo culture,
        MoneyPlaces places)
    {
        ArgumentNullException.ThrowIfNull(currencyCode);
        ArgumentNullException.ThrowIfNull(culture);

        // Lower-case letters pass and are upper-cased below. Digits and non-ASCII letters are
        // rejected.
        if (currencyCode.Length != CurrencyCodeLength
            || !currencyCode.All(char.IsAsciiLetter))
        {
            throw new ArgumentException(
                "A currency code is three ASCII letters, as in ISO 4217, and " +
                $"'{currencyCode}' is not.",
                nameof(currencyCode));
        }

        // Upper-cased so "usd" matches the switch and the region's code, which are compared
        // ordinally.
        var format = FormatOf(currencyCode.ToUpperInvariant(), culture);

        // A negative whole amount counts too, since -1900 % 100 is 0. 1900 writes without places;
        // 1950 keeps them.
        var omitsThePlaces = places == MoneyPlaces.DroppedWhenWhole
            && amountInCents % CentsPerWholeUnit == 0;

        // Always set, so a culture whose currency has another digit count still writes two places.
        // Zero places is used only for whole amounts, so "C" never rounds cents away.
        format.CurrencyDecimalDigits = omitsThePlaces ? 0 : PlacesOfCents;

        // The long converts to decimal exactly, so the figure is exact for any amount.
        return (amountInCents / CentsPerUnit).ToString("C", format);
    }

    /// <remarks>
    /// For a code the culture already names, the culture's own format is kept as it is. Otherwise
    /// the sign is replaced, and for a sign that is the bare code the pattern is moved to the one
    /// that sets it apart from the figure by a space.
    /// </remarks>
    private static NumberFormatInfo FormatOf(string currencyCode, CultureInfo culture)
    {
        // A culture's own NumberFormat may be read-only and is shared. The clone is what gets
        // written.
        var format = (NumberFormatInfo)culture.NumberFormat.Clone();

        // A currency code never equals null, so for a culture with no currency every code is
        // rewritten.
        if (string.Equals(currencyCode, CurrencyOf(culture), StringComparison.Ordinal))
        {
            return format;
        }

        switch (currencyCode)
        {
            case "USD":
                // Only the sign changes; the culture's pattern places it as it would its own sign.
                format.CurrencySymbol = "US$";
                break;

            case "BRL":
                format.CurrencySymbol = "R$";
                break;

            default:
                // Only a bare code moves to the spaced pattern. EUR under en-US goes from pattern
                // 0, "$n", to pattern 2, giving "EUR 19.99".
                format.CurrencySymbol = currencyCode;
                format.CurrencyPositivePattern =
                    WithAGap(format.CurrencyPositivePattern, PositivePatternsWithAGap);
                format.CurrencyNegativePattern =
                    WithAGap(format.CurrencyNegativePattern, NegativePatternsWithAGap);
                break;
        }

        return format;
    }

    /// <summary>
    /// The culture's own currency, as the ISO 4217 code it is named with, so a code the culture
    /// already names is not rewritten. <see langword="null"/> for a culture carrying no currency of
    /// its own to be replaced.
    /// </summary>
    private static string? CurrencyOf(CultureInfo culture)
    {
        // Neutral and invariant cultures carry no region, so there is no currency to compare
        // against.
        if (culture.IsNeutralCulture || culture.Name.Length == 0)
        {
            return null;
        }

        try
        {
            // ArgumentException covers names that RegionInfo cannot build a region from.
            return new RegionInfo(culture.Name).ISOCurrencySymbol;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>
    /// Patterns that already have a space are not keys, so they come back unchanged.
    /// </summary>
    private static int WithAGap(int pattern, IReadOnlyDictionary<int, int> patternsWithAGap) =>
        patternsWithAGap.GetValueOrDefault(pattern, pattern);
}
