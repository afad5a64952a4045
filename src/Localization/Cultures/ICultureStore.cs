using System.Threading;
using System.Threading.Tasks;

namespace Jalronor.Sdk.Localization.Cultures;

/// <summary>
/// Where a client writes down the culture its reader chose; the client registers its own.
/// </summary>
public interface ICultureStore
{
    /// <summary>
    /// The name of the culture stored, or <see langword="null"/> or empty where nothing was stored.
    /// </summary>
    ValueTask<string?> ReadAsync(CancellationToken cancellationToken);
}
