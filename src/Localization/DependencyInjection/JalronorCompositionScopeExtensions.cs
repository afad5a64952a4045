using System;

using Jalronor.Sdk.Composition.DependencyInjection;
using Jalronor.Sdk.Composition.Modules;
using Jalronor.Sdk.Localization.Modules;

namespace Jalronor.Sdk.Localization.DependencyInjection;

/// <summary>
/// Declares the localization module on a jalronor composition — see
/// <see cref="LocalizationComposition"/> for what it seats.
/// </summary>
public static class JalronorCompositionScopeExtensions
{
    /// <summary>Declares the localization module on <paramref name="scope"/>, with its defaults.</summary>
    /// <typeparam name="TScope">The concrete scope type, so the call chains.</typeparam>
    /// <param name="scope">The scope to declare the module on.</param>
    /// <returns><paramref name="scope"/>, for chaining.</returns>
    public static TScope AddLocalization<TScope>(this TScope scope)
        where TScope : IJalronorCompositionScope =>
        scope.AddLocalization(_ => { });

    /// <summary>
    /// Declares the localization module on <paramref name="scope"/>, configuring its builder.
    /// </summary>
    /// <typeparam name="TScope">The concrete scope type, so the call chains.</typeparam>
    /// <param name="scope">The scope to declare the module on.</param>
    /// <param name="configure">The builder's configuration.</param>
    /// <returns><paramref name="scope"/>, for chaining.</returns>
    public static TScope AddLocalization<TScope>(
        this TScope scope,
        Action<LocalizationComposition> configure)
        where TScope : IJalronorCompositionScope
    {
        // The parameterless overload passes an empty configure, so both overloads declare the
        // module in this one place.
        ModuleComposition.Declare<LocalizationComposition>(scope, configure);
        // Returned as TScope rather than the interface, so chained calls keep the concrete scope
        // type.
        return scope;
    }
}
