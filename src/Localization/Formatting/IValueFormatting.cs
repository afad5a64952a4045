using System;

namespace Jalronor.Sdk.Localization.Formatting;

/// <summary>Writes a value in the culture of the request being served.</summary>
public interface IValueFormatting
{
    /// <summary><paramref name="value"/> as a number in the current culture.</summary>
    string Number(decimal value);

    /// <summary><paramref name="value"/> as a short date in the current culture.</summary>
    string Date(DateOnly value);

    /// <summary>
    /// <paramref name="amountInCents"/> of <paramref name="currencyCode"/> in the current culture,
    /// always with the places of cents.
    /// </summary>
    string Money(long amountInCents, string currencyCode);

    /// <summary>
    /// <paramref name="amountInCents"/> of <paramref name="currencyCode"/> in the current culture,
    /// the places of cents written as <paramref name="places"/> says.
    /// </summary>
    string Money(long amountInCents, string currencyCode, MoneyPlaces places);
}
