/*
 * Calls `MoneyFormatting.Written` directly with an explicit culture, so no host or thread culture
 * is involved. The tests check symbols, separators, sign, the case of the currency code, the
 * dropping of whole places, and the rejection of malformed codes.
 */
using System;
using System.Globalization;

using Jalronor.Sdk.Localization.Formatting;

using Xunit;

namespace Jalronor.Sdk.Localization.Tests;

/// <summary>The rules money is written by.</summary>
public sealed class MoneyFormattingTests
{
    /// <summary>
    /// The symbol depends on both culture and code: USD in `pt-BR` is `US$`, BRL in `en-US` is
    /// `R$`, and EUR in `en-US` is written as its code. A lowercase `usd` is accepted. A negative
    /// amount puts the minus before the code. Only whole amounts lose their places.
    /// </summary>
    [Theory]
    [InlineData(123400, "BRL", "pt-BR", MoneyPlaces.Always, "R$ 1.234,00")]
    [InlineData(123400, "usd", "en-US", MoneyPlaces.Always, "$1,234.00")]
    [InlineData(123400, "USD", "pt-BR", MoneyPlaces.Always, "US$ 1.234,00")]
    [InlineData(123400, "BRL", "en-US", MoneyPlaces.Always, "R$1,234.00")]
    [InlineData(123400, "EUR", "en-US", MoneyPlaces.Always, "EUR 1,234.00")]
    [InlineData(-123400, "EUR", "en-US", MoneyPlaces.Always, "-EUR 1,234.00")]
    [InlineData(123400, "EUR", "en-US", MoneyPlaces.DroppedWhenWhole, "EUR 1,234")]
    [InlineData(123450, "USD", "en-US", MoneyPlaces.DroppedWhenWhole, "$1,234.50")]
    public void Money_is_written_in_the_culture_s_words(
        long amountInCents, string currencyCode, string culture, MoneyPlaces places, string written)
    {
        Assert.Equal(written, MoneyFormatting.Written(amountInCents, currencyCode, new CultureInfo(culture), places));
    }

    /// <summary>
    /// `US` is too short and `U5D` holds a digit.
    /// </summary>
    [Theory]
    [InlineData("US")]
    [InlineData("U5D")]
    public void A_currency_code_that_is_not_three_ascii_letters_is_rejected(string currencyCode)
    {
        Assert.Throws<ArgumentException>(
            () => MoneyFormatting.Written(100, currencyCode, CultureInfo.InvariantCulture));
    }
}
