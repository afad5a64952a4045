// Stands in for the Jalronor SDK's composition package, which is not published: only what the
// localization module calls.
using System;
using System.Collections.Generic;

using Jalronor.Sdk.Composition.DependencyInjection;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Jalronor.Sdk.Composition.Modules;

/// <summary>A module of the composition.</summary>
public interface IModule
{
    /// <summary>The module's name.</summary>
    string Name { get; }

    /// <summary>The names of the modules it depends on.</summary>
    IReadOnlyCollection<string> DependsOn { get; }
}

/// <summary>A module that seats services bound from its configuration.</summary>
public interface IConfigurableModule : IModule
{
    /// <summary>The options type its configuration is bound to.</summary>
    Type ConfigurationType { get; }

    /// <summary>Seats the module's services.</summary>
    void ConfigureServices(IServiceCollection services, IConfiguration configuration);
}

/// <summary>The builder a module is declared with on a composition scope.</summary>
public abstract class ModuleComposition
{
    /// <summary>The name the module is hosted under.</summary>
    public abstract string HostName { get; }

    /// <summary>
    /// Creates a <typeparamref name="TComposition"/>, applies <paramref name="configure"/>, and
    /// seats the module it creates into <paramref name="scope"/>.
    /// </summary>
    /// <exception cref="ArgumentNullException">An argument is <see langword="null"/>.</exception>
    public static void Declare<TComposition>(
        IJalronorCompositionScope scope,
        Action<TComposition> configure)
        where TComposition : ModuleComposition, new()
    {
        ArgumentNullException.ThrowIfNull(scope);
        ArgumentNullException.ThrowIfNull(configure);

        var composition = new TComposition();
        configure(composition);

        if (composition.CreateModule() is IConfigurableModule module)
        {
            module.ConfigureServices(scope.Services, scope.Configuration);
        }
    }

    /// <summary>Creates the module as configured.</summary>
    protected abstract IModule CreateModule();
}
