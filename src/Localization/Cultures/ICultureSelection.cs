using System.Globalization;

namespace Jalronor.Sdk.Localization.Cultures;

/// <summary>
/// The culture a request is served in, resolved against the cultures the application declared.
/// </summary>
public interface ICultureSelection
{
    /// <summary>The culture of the request being served.</summary>
    CultureInfo Current { get; }

    /// <summary>
    /// The declared culture that answers for <paramref name="requestedCulture"/>: itself, its
    /// nearest declared parent, or the declared default.
    /// </summary>
    CultureInfo Resolve(string? requestedCulture);
}
