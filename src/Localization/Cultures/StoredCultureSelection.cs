using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Jalronor.Sdk.Localization.Cultures;

/// <summary>
/// The culture a person chose, read from an <see cref="ICultureStore"/>, over the selection the
/// application declared — which answers wherever nothing was stored.
/// </summary>
/// <example>
/// Seated by <see cref="DependencyInjection.ServiceCollectionExtensions.AddJalronorStoredCulture"/>:
/// <c>services.AddJalronorLocalization(configuration);
/// services.AddJalronorStoredCulture();</c>
/// </example>
public sealed class StoredCultureSelection : ICultureSelection
{
    private readonly ICultureSelection _declared;
    private readonly ICultureStore _store;
    /// <summary>
    /// Null until ReadAsync runs. As a singleton, the last read is shared by every caller.
    /// </summary>
    private CultureInfo? _preferred;

    /// <summary>Creates a selection over the one <paramref name="declared"/> names and <paramref name="store"/> reads.</summary>
    /// <exception cref="ArgumentNullException">An argument is <see langword="null"/>.</exception>
    public StoredCultureSelection(ICultureSelection declared, ICultureStore store)
    {
        ArgumentNullException.ThrowIfNull(declared);
        ArgumentNullException.ThrowIfNull(store);

        _declared = declared;
        _store = store;
    }

    /// <inheritdoc />
    /// <remarks>
    /// The culture <see cref="ReadAsync"/> last read, and the declared one before any was read.
    /// </remarks>
    public CultureInfo Current => _preferred ?? _declared.Current;

    /// <inheritdoc />
    public CultureInfo Resolve(string? requestedCulture) => _declared.Resolve(requestedCulture);

    /// <summary>
    /// Reads the culture the client chose out of its storage; an empty one clears the choice.
    /// </summary>
    public async ValueTask<CultureInfo> ReadAsync(CancellationToken cancellationToken = default)
    {
        var stored = await _store.ReadAsync(cancellationToken);

        // A stored culture is resolved against the declared ones, so one no longer declared falls
        // to a parent or the default. It is never served as stored.
        _preferred = string.IsNullOrWhiteSpace(stored)
            ? null
            : _declared.Resolve(stored);

        // After a clear, this answers the declared culture.
        return Current;
    }
}
