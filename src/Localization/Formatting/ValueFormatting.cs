using System;

using Jalronor.Sdk.Localization.Cultures;

namespace Jalronor.Sdk.Localization.Formatting;

/// <summary>
/// Writes a value in the culture of the request being served, as <see cref="ICultureSelection"/>
/// resolves it.
/// </summary>
public sealed class ValueFormatting : IValueFormatting
{
    /// <summary>
    /// Current is read on every call, not captured, so each value follows the culture of that
    /// moment.
    /// </summary>
    private readonly ICultureSelection _cultureSelection;

    /// <param name="cultureSelection">
    /// The culture of the request being served, and the declared one outside of one.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="cultureSelection"/> is <see langword="null"/>.</exception>
    public ValueFormatting(ICultureSelection cultureSelection)
    {
        ArgumentNullException.ThrowIfNull(cultureSelection);

        _cultureSelection = cultureSelection;
    }

    /// <inheritdoc />
    public string Number(decimal value) =>
        value.ToString(_cultureSelection.Current);

    /// <inheritdoc />
    public string Date(DateOnly value) =>
        value.ToString(_cultureSelection.Current);

    /// <inheritdoc />
    public string Money(long amountInCents, string currencyCode) =>
        MoneyFormatting.Written(amountInCents, currencyCode, _cultureSelection.Current);

    /// <inheritdoc />
    public string Money(long amountInCents, string currencyCode, MoneyPlaces places) =>
        MoneyFormatting.Written(amountInCents, currencyCode, _cultureSelection.Current, places);
}
