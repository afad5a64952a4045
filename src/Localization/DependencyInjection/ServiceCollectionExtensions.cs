using System;

using Jalronor.Sdk.Composition.DependencyInjection;
using Jalronor.Sdk.Composition.Settings;
using Jalronor.Sdk.Localization.Cultures;
using Jalronor.Sdk.Localization.Formatting;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Jalronor.Sdk.Localization.DependencyInjection;

/// <summary>
/// IoC registration for the Jalronor.Sdk.Localization feature.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the localization feature: the consolidated <see cref="LocalizationOptions"/> (bound
    /// from the <c>Localization</c> section of <paramref name="configuration"/>, defined as an app
    /// setting, validated on start) and the <see cref="ICultureSelection"/> and
    /// <see cref="IValueFormatting"/> a request is written under.
    /// </summary>
    /// <remarks>
    /// The value services are registered only where nothing else did first. Logging and the
    /// <see cref="IStringLocalizerFactory"/> are added too.
    /// </remarks>
    /// <exception cref="ArgumentNullException"><paramref name="services"/> or <paramref name="configuration"/> is <see langword="null"/>.</exception>
    public static IServiceCollection AddJalronorLocalization(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configuration);

        // Defined under the same section name the options bind from.
        services.AddAppSettings(settings => settings.Define<LocalizationOptions>(LocalizationOptions.SectionName));

        // ValidateOnStart makes a bad section fail the host at start, not at the first
        // CurrentValue read.
        services
            .AddOptions<LocalizationOptions>()
            .Bind(configuration.GetSection(LocalizationOptions.SectionName))
            .ValidateDataAnnotations()
            .ValidateOnStart();

        // Post-configuration runs before validation, so an omitted default is filled in before
        // Required checks it. TryAddEnumerable keeps a second call from adding it twice.
        services.TryAddEnumerable(
            ServiceDescriptor.Singleton<IPostConfigureOptions<LocalizationOptions>, TheCultureOfTheFleetByDefault>());

        // Also TryAddEnumerable, so calling this twice does not report each failure twice.
        services.TryAddEnumerable(
            ServiceDescriptor.Singleton<IValidateOptions<LocalizationOptions>, LocalizationOptionsValidator>());

        // A registration made earlier wins; AddJalronorStoredCulture swaps this one with Replace.
        services.TryAddSingleton<ICultureSelection, CultureSelection>();
        services.TryAddSingleton<IValueFormatting, ValueFormatting>();

        services.AddLogging();
        services.AddLocalization();

        return services;
    }

    /// <summary>
    /// Reads the culture the person chose from the registered <see cref="ICultureStore"/>, beside the
    /// culture the application was declared in — what
    /// <see cref="Modules.LocalizationComposition.StoringTheCultureOfThePerson"/> is for.
    /// </summary>
    /// <remarks>
    /// Registers a <see cref="StoredCultureSelection"/> and replaces the
    /// <see cref="ICultureSelection"/> registration with it, so both resolve the same instance.
    /// </remarks>
    /// <exception cref="ArgumentNullException"><paramref name="services"/> is <see langword="null"/>.</exception>
    public static IServiceCollection AddJalronorStoredCulture(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);

        // Builds its own CultureSelection instead of resolving ICultureSelection, because that
        // registration resolves this one. Resolving it here would loop.
        services.TryAddSingleton(provider => new StoredCultureSelection(
            new CultureSelection(provider.GetRequiredService<IOptionsMonitor<LocalizationOptions>>()),
            provider.GetService<ICultureStore>()
            ?? throw new InvalidOperationException(
                "The stored culture was composed with AddJalronorStoredCulture, but no " +
                $"{nameof(ICultureStore)} is registered. Register the {nameof(ICultureStore)} of " +
                "the client, which knows where the culture its reader chose is written down, " +
                "beside it.")));

        // Replace adds the registration even where none exists. A later AddJalronorLocalization
        // then leaves it in place, so either call order works.
        services.Replace(
            ServiceDescriptor.Singleton<ICultureSelection>(
                provider => provider.GetRequiredService<StoredCultureSelection>()));

        return services;
    }
}
