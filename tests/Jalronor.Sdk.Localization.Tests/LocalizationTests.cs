/*
 * Composes the localization module over in-memory configuration, as an application does, and
 * validates it the way host start does. The tests check the bound options, start-time failures,
 * how requested cultures resolve, the stored-culture path, the default thread cultures, formatting
 * and reloads. Several tests set the current or default thread cultures, which is why parallel
 * runs are disabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Jalronor.Sdk.Composition.DependencyInjection;
using Jalronor.Sdk.Localization.Cultures;
using Jalronor.Sdk.Localization.DependencyInjection;
using Jalronor.Sdk.Localization.Formatting;
using Jalronor.Sdk.Localization.Modules;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

using Xunit;

// The jobs write the process's default thread cultures, which every other test reads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalronor.Sdk.Localization.Tests;

/// <summary>The module's jobs, joined as an application joins it: through the composition.</summary>
public sealed class LocalizationTests
{
    /// <summary>
    /// Three declared cultures with `pt-BR` as default; `en` is there so a request for `en-GB` can
    /// land on its parent.
    /// </summary>
    private static readonly Dictionary<string, string?> Declared = new()
    {
        ["Localization:SupportedCultures:0"] = "pt-BR",
        ["Localization:SupportedCultures:1"] = "en-US",
        ["Localization:SupportedCultures:2"] = "en",
        ["Localization:DefaultCulture"] = "pt-BR"
    };

    [Fact]
    public void Composing_the_module_seats_the_bound_options_and_its_services()
    {
        using var provider = Compose(Declared);

        var options = provider.GetRequiredService<IOptions<LocalizationOptions>>().Value;
        // The list is bound in index order, so `SupportedCultures:0` comes first.
        Assert.Equal(["pt-BR", "en-US", "en"], options.SupportedCultures);
        Assert.Equal("pt-BR", options.DefaultCulture);
        Assert.IsType<CultureSelection>(provider.GetRequiredService<ICultureSelection>());
        Assert.IsType<ValueFormatting>(provider.GetRequiredService<IValueFormatting>());
        Assert.NotNull(provider.GetRequiredService<IStringLocalizerFactory>());
    }

    /// <summary>
    /// Each row breaks one rule: an unknown supported culture, an unknown default, and a default
    /// outside the supported list. `Compose` runs the start validator, so the exception comes from
    /// `Compose` itself.
    /// </summary>
    [Theory]
    [InlineData("pt-BRR", "pt-BR", "'Localization:SupportedCultures' names 'pt-BRR', which is no culture the .NET knows.")]
    [InlineData("en-US", "xx-YY", "'Localization:DefaultCulture' names 'xx-YY', which is no culture the .NET knows.")]
    [InlineData("en-US", "pt-BR", "The DefaultCulture 'pt-BR' ('Localization:DefaultCulture') is none of the SupportedCultures")]
    public void A_misconfigured_declaration_fails_at_start(string supported, string defaultCulture, string message)
    {
        var settings = new Dictionary<string, string?>
        {
            ["Localization:SupportedCultures:0"] = supported,
            ["Localization:DefaultCulture"] = defaultCulture
        };

        var failure = Assert.Throws<OptionsValidationException>(() => Compose(settings));

        Assert.Contains(message, failure.Message);
    }

    [Fact]
    public void An_empty_declaration_is_rejected_by_the_validator()
    {
        // The options are built directly, so `SupportedCultures` stays empty instead of taking the
        // defaults an omitted section gets.
        var result = new LocalizationOptionsValidator().Validate(null, new LocalizationOptions { DefaultCulture = "pt-BR" });

        Assert.Contains("is required to name at least one culture", result.FailureMessage);
    }

    [Fact]
    public void An_omitted_section_declares_the_culture_of_the_fleet()
    {
        // An empty dictionary leaves the whole `Localization` section out.
        using var provider = Compose([]);

        var options = provider.GetRequiredService<IOptions<LocalizationOptions>>().Value;
        Assert.Equal(["pt-BR"], options.SupportedCultures);
        Assert.Equal("pt-BR", options.DefaultCulture);
    }

    /// <summary>
    /// `EN-us` matches `en-US` regardless of case. `en-GB` is undeclared and falls to its parent
    /// `en`. Blank, unknown and malformed names fall to the default `pt-BR`.
    /// </summary>
    [Theory]
    [InlineData("EN-us", "en-US")]
    [InlineData("en-GB", "en")]
    [InlineData(" ", "pt-BR")]
    [InlineData("xx-XX", "pt-BR")]
    [InlineData("no/culture", "pt-BR")]
    public void A_requested_culture_resolves_against_the_declared_ones(string requested, string resolved)
    {
        using var provider = Compose(Declared);

        Assert.Equal(resolved, provider.GetRequiredService<ICultureSelection>().Resolve(requested).Name);
    }

    [Fact]
    public async Task The_stored_culture_is_read_resolved_and_cleared()
    {
        // The invariant UI culture ensures the result can only come from the store, not from the
        // thread.
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        var store = new CultureStore { Culture = "en-GB" };
        using var provider = Compose(
            Declared,
            c => c.StoringTheCultureOfThePerson(),
            services => services.AddSingleton<ICultureStore>(store));
        // The same instance must answer as `ICultureSelection`, so reading the store updates what
        // `Current` returns.
        var selection = provider.GetRequiredService<StoredCultureSelection>();

        Assert.Same(selection, provider.GetRequiredService<ICultureSelection>());
        // The stored `en-GB` resolves to `en`, and `Current` then reports that last read.
        Assert.Equal("en", (await selection.ReadAsync()).Name);
        Assert.Equal("en", selection.Current.Name);

        // An empty stored name counts as nothing stored and yields the default.
        store.Culture = "";
        Assert.Equal("pt-BR", (await selection.ReadAsync()).Name);
    }

    [Fact]
    public void The_stored_culture_without_a_store_fails_naming_the_store()
    {
        using var provider = Compose(Declared, c => c.StoringTheCultureOfThePerson());

        var failure = Assert.Throws<InvalidOperationException>(
            () => provider.GetRequiredService<ICultureSelection>());

        Assert.Contains(nameof(ICultureStore), failure.Message);
    }

    [Fact]
    public async Task The_culture_of_the_person_becomes_the_default_of_new_threads()
    {
        // The default thread cultures are process-wide, so they are saved here and restored in
        // `finally`.
        var (culture, uiCulture) = (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
        // With a store, the stored `en-US` wins over this thread culture. Without one, the
        // thread's `en-GB` is resolved, giving `en`.
        CultureInfo.CurrentUICulture = new CultureInfo("en-GB");

        try
        {
            using var stored = Compose(
                Declared,
                c => c.StoringTheCultureOfThePerson(),
                services => services.AddSingleton<ICultureStore>(new CultureStore { Culture = "en-US" }));
            Assert.Equal("en-US", (await stored.UseJalronorCultureAsync()).Name);
            Assert.Equal("en-US", CultureInfo.DefaultThreadCurrentCulture?.Name);
            Assert.Equal("en-US", CultureInfo.DefaultThreadCurrentUICulture?.Name);

            using var declared = Compose(Declared);
            Assert.Equal("en", (await declared.UseJalronorCultureAsync()).Name);
            Assert.Equal("en", CultureInfo.DefaultThreadCurrentUICulture?.Name);
        }
        finally
        {
            (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = (culture, uiCulture);
        }
    }

    [Fact]
    public void Values_are_written_in_the_current_culture()
    {
        // Formatting follows the current UI culture, so everything below is written as `en-US`.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        using var provider = Compose(Declared);
        var formatting = provider.GetRequiredService<IValueFormatting>();

        // `Number` writes no group separator: 1234.5 becomes `1234.5`, not `1,234.5`.
        Assert.Equal("1234.5", formatting.Number(1234.5m));
        Assert.Equal("12/11/2026", formatting.Date(new DateOnly(2026, 12, 11)));
        // 123450 cents is 1234.50, and this overload always writes the places.
        Assert.Equal("$1,234.50", formatting.Money(123450, "USD"));
        Assert.Equal("$1,234", formatting.Money(123400, "USD", MoneyPlaces.DroppedWhenWhole));
    }

    [Fact]
    public void The_selection_follows_a_reloaded_configuration_and_keeps_the_last_good_one()
    {
        // An `IConfigurationRoot` is built here so the test can change keys and call `Reload`.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(Declared).Build();
        using var provider = Compose(configuration);
        var selection = provider.GetRequiredService<ICultureSelection>();
        Assert.Equal("pt-BR", selection.Resolve("fr").Name);

        // After the reload adds `fr`, `fr-CA` resolves to its declared parent `fr` instead of the
        // default.
        configuration["Localization:SupportedCultures:3"] = "fr";
        configuration.Reload();
        Assert.Equal("fr", selection.Resolve("fr-CA").Name);

        // An unknown default makes the reload fail. The selection keeps the last valid options, so
        // `fr` still resolves and null still gives `pt-BR`.
        configuration["Localization:DefaultCulture"] = "xx-XX";
        Record.Exception(configuration.Reload); // the reload reports the failure to its caller
        Assert.Equal("fr", selection.Resolve("fr-CA").Name);
        Assert.Equal("pt-BR", selection.Resolve(null).Name);
    }

    private static ServiceProvider Compose(
        Dictionary<string, string?> settings,
        Action<LocalizationComposition>? configure = null,
        Action<IServiceCollection>? register = null) =>
        Compose(new ConfigurationBuilder().AddInMemoryCollection(settings).Build(), configure, register);

    /// <summary>Composes the module as an application does, and validates it as its start does.</summary>
    private static ServiceProvider Compose(
        IConfiguration configuration,
        Action<LocalizationComposition>? configure = null,
        Action<IServiceCollection>? register = null)
    {
        var services = new ServiceCollection();
        new JalronorCompositionScope(services, configuration).AddLocalization(configure ?? (_ => { }));
        // Runs after `AddLocalization`, so a test's own registrations, such as a store, join the
        // same collection.
        register?.Invoke(services);

        var provider = services.BuildServiceProvider();
        // Runs the options validation that host start runs, so a misconfigured declaration throws
        // here instead of on first use.
        provider.GetRequiredService<IStartupValidator>().Validate();
        return provider;
    }

    /// <summary>A client's store, holding the culture its reader chose.</summary>
    private sealed class CultureStore : ICultureStore
    {
        /// <summary>
        /// Settable so a test can change what is stored between reads.
        /// </summary>
        public string? Culture { get; set; }

        public ValueTask<string?> ReadAsync(CancellationToken cancellationToken) => ValueTask.FromResult(Culture);
    }
}
