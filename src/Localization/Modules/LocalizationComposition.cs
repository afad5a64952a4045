using System;
using System.Collections.Generic;

using Jalronor.Sdk.Composition.Modules;
using Jalronor.Sdk.Localization.DependencyInjection;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Jalronor.Sdk.Localization.Modules;

/// <summary>
/// Declares the localization module on the composition root.
/// </summary>
/// <remarks>
/// The module seats the <see cref="LocalizationOptions"/> and the services over them, and, when
/// <see cref="StoringTheCultureOfThePerson"/> is said, the reader that keeps the culture the person
/// asked in between requests.
/// </remarks>
/// <example>
/// <code>
/// scope.AddLocalization();                              // the declared cultures only
/// scope.AddLocalization(c => c.StoringTheCultureOfThePerson());
/// </code>
/// </example>
public sealed class LocalizationComposition : ModuleComposition
{
    /// <summary>
    /// Held until CreateModule reads it, so calling StoringTheCultureOfThePerson more than once has
    /// the same effect as calling it once.
    /// </summary>
    private bool _storesTheCultureOfThePerson;

    /// <inheritdoc />
    public override string HostName => "Localization";

    /// <summary>
    /// Stores the culture the person asked in, where the client says where it is written down, so the
    /// way of speaking is kept between requests and between servings.
    /// </summary>
    /// <returns>This builder, for chaining.</returns>
    public LocalizationComposition StoringTheCultureOfThePerson()
    {
        _storesTheCultureOfThePerson = true;
        return this;
    }

    /// <inheritdoc />
    protected override IModule CreateModule() => new LocalizationModule
    {
        StoresTheCultureOfThePerson = _storesTheCultureOfThePerson
    };
}

/// <summary>The module <see cref="LocalizationComposition"/> seats its services with.</summary>
internal sealed class LocalizationModule : IConfigurableModule
{
    /// <summary>Whether the culture the person chose is read from a store.</summary>
    public bool StoresTheCultureOfThePerson { get; init; }

    /// <inheritdoc />
    public string Name => "Localization";

    /// <inheritdoc />
    public IReadOnlyCollection<string> DependsOn { get; } = [];

    /// <inheritdoc />
    public Type ConfigurationType => typeof(LocalizationOptions);

    /// <inheritdoc />
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configuration);

        // Always registered first, so that the stored selection's Replace has a selection to swap.
        services.AddJalronorLocalization(configuration);

        if (StoresTheCultureOfThePerson)
        {
            // Needs the client to register an ICultureStore by the time the selection is first
            // resolved. Without one, that resolution throws InvalidOperationException.
            services.AddJalronorStoredCulture();
        }
    }
}
