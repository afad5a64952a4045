// Stands in for the Jalronor SDK's composition package, which is not published: only what the
// localization module calls.
using System;

using Jalronor.Sdk.Composition.Settings;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Jalronor.Sdk.Composition.DependencyInjection;

/// <summary>What a module is declared on: the services and configuration it is seated into.</summary>
public interface IJalronorCompositionScope
{
    /// <summary>The services the declared modules are seated into.</summary>
    IServiceCollection Services { get; }

    /// <summary>The configuration the declared modules are bound from.</summary>
    IConfiguration Configuration { get; }
}

/// <summary>The host's scope over its own services and configuration.</summary>
public sealed class JalronorCompositionScope : IJalronorCompositionScope
{
    /// <exception cref="ArgumentNullException">An argument is <see langword="null"/>.</exception>
    public JalronorCompositionScope(IServiceCollection services, IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configuration);

        Services = services;
        Configuration = configuration;
    }

    /// <inheritdoc />
    public IServiceCollection Services { get; }

    /// <inheritdoc />
    public IConfiguration Configuration { get; }
}

/// <summary>Registers the app settings a module defines.</summary>
public static class AppSettingsServiceCollectionExtensions
{
    /// <summary>
    /// Registers each section <paramref name="configure"/> defines as an
    /// <see cref="AppSettingDefinition"/>, so the host can read them back.
    /// </summary>
    public static IServiceCollection AddAppSettings(
        this IServiceCollection services,
        Action<AppSettings> configure)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configure);

        var settings = new AppSettings();
        configure(settings);

        foreach (var definition in settings.Definitions)
        {
            services.AddSingleton(definition);
        }

        return services;
    }
}
