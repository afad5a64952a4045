/*
 * Builds a generic host over the command-line arguments and seats the localization module through
 * a composition scope, so the culture is read from an `ICultureStore`. The store comes from the
 * configuration's `Culture` key. After start, the program prints the culture
 * `UseJalronorCultureAsync` settles on. It then writes each of `Number`, `Date` and `Amount` with
 * `IValueFormatting`, skipping any key left off the command line.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Jalronor.Sdk.Composition.DependencyInjection;
using Jalronor.Sdk.Localization.Cultures;
using Jalronor.Sdk.Localization.DependencyInjection;
using Jalronor.Sdk.Localization.Formatting;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// Starts the localization module the way an application of the SDK does, then writes the values
// the command line gives (--Number=1234.5 --Date=2026-12-11 --Amount=123400 --Currency=USD) in the
// culture the person chose (--Culture=en-US).
var builder = Host.CreateApplicationBuilder(
    new HostApplicationBuilderSettings { Args = args, ContentRootPath = AppContext.BaseDirectory });

new JalronorCompositionScope(builder.Services, builder.Configuration)
    .AddLocalization(c => c.StoringTheCultureOfThePerson());

// `StoringTheCultureOfThePerson` needs an `ICultureStore` from the application: without one,
// resolving `ICultureSelection` throws an `InvalidOperationException` naming the store.
builder.Services.AddSingleton<ICultureStore, ConfiguredCultureStore>();

using var host = builder.Build();
await host.StartAsync();

// Resolves the stored culture against the declared ones, sets it as the default culture of new
// threads, and returns it.
Console.WriteLine($"Culture: {await host.Services.UseJalronorCultureAsync()}");

var formatting = host.Services.GetRequiredService<IValueFormatting>();
// Holds the command-line arguments because `Args` was passed to the builder, so `--Number=1234.5`
// is read back as `configuration["Number"]`.
var configuration = builder.Configuration;

if (configuration["Number"] is { } number)
{
    // The input is parsed in the invariant culture, so `1234.5` means the same whatever
    // `--Culture` says; only the output is localized.
    Console.WriteLine($"Number: {formatting.Number(decimal.Parse(number, CultureInfo.InvariantCulture))}");
}

if (configuration["Date"] is { } date)
{
    Console.WriteLine($"Date: {formatting.Date(DateOnly.Parse(date, CultureInfo.InvariantCulture))}");
}

if (configuration["Amount"] is { } amount)
{
    // The amount is in cents: 123400 is 1234.00 of the currency.
    var cents = long.Parse(amount, CultureInfo.InvariantCulture);
    var currency = configuration["Currency"] ?? string.Empty;

    // For 123400 USD in en-US, this writes `$1,234.00` and the next line writes `$1,234`; 123450
    // would keep `.50` in both.
    Console.WriteLine($"Money: {formatting.Money(cents, currency, MoneyPlaces.Always)}");
    Console.WriteLine($"Money, places dropped when whole: {formatting.Money(cents, currency, MoneyPlaces.DroppedWhenWhole)}");
}

await host.StopAsync();

/// <summary>The example's store: the culture the person chose is the configuration's <c>Culture</c>.</summary>
internal sealed class ConfiguredCultureStore : ICultureStore
{
    /// <summary>
    /// Read on each `ReadAsync`, which yields null when `--Culture` was not given, meaning nothing
    /// stored.
    /// </summary>
    private readonly IConfiguration _configuration;

    public ConfiguredCultureStore(IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration);

        _configuration = configuration;
    }

    /// <inheritdoc />
    public ValueTask<string?> ReadAsync(CancellationToken cancellationToken) =>
        ValueTask.FromResult(_configuration["Culture"]);
}
