using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Jalronor.Sdk.Localization.Cultures;

using Microsoft.Extensions.DependencyInjection;

namespace Jalronor.Sdk.Localization.DependencyInjection;

/// <summary>
/// Carries the culture of the person being served into the default culture of new threads — what
/// <see cref="ServiceCollectionExtensions.AddJalronorStoredCulture"/> is for.
/// </summary>
public static class ServiceProviderExtensions
{
    /// <summary>
    /// Reads the stored culture of the person, where a <see cref="StoredCultureSelection"/> is
    /// registered, and <see cref="ICultureSelection.Current"/> otherwise, and writes it as the
    /// process's <see cref="CultureInfo.DefaultThreadCurrentCulture"/> and
    /// <see cref="CultureInfo.DefaultThreadCurrentUICulture"/> alike.
    /// </summary>
    /// <returns>The culture written.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="services"/> is <see langword="null"/>.</exception>
    public static async ValueTask<CultureInfo> UseJalronorCultureAsync(
        this IServiceProvider services,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(services);

        // Only AddJalronorStoredCulture registers the concrete type. Awaiting ReadAsync refreshes
        // the choice from the store before it is written.
        var current = services.GetService<StoredCultureSelection>() is { } stored
            ? await stored.ReadAsync(cancellationToken)
            : services.GetRequiredService<ICultureSelection>().Current;

        // Both defaults are set, so number formats and resource lookups agree. These defaults are
        // process-wide and apply to any thread that has not set its own.
        CultureInfo.DefaultThreadCurrentCulture = current;
        CultureInfo.DefaultThreadCurrentUICulture = current;

        return current;
    }
}
