using System;

using Microsoft.Extensions.Options;

namespace Jalronor.Sdk.Localization.DependencyInjection;

/// <summary>
/// Fills in the culture the fleet speaks where the configuration named none, so what a site's
/// configuration <i>omits</i> falls back to it rather than failing the validation that rejects
/// what a site's configuration <i>misspells</i>.
/// </summary>
/// <remarks>
/// Post-configuration, so a value the configuration did name is kept as it is.
/// </remarks>
internal sealed class TheCultureOfTheFleetByDefault : IPostConfigureOptions<LocalizationOptions>
{
    /// <inheritdoc />
    public void PostConfigure(string? name, LocalizationOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        // Only a blank value is replaced; a named one, even misspelled, is left for the validator
        // to reject.
        if (string.IsNullOrWhiteSpace(options.DefaultCulture))
        {
            options.DefaultCulture = LocalizationOptions.TheCultureOfTheFleet;
        }

        // With both omitted, the default and the supported list agree.
        if (options.SupportedCultures.Count == 0)
        {
            options.SupportedCultures = [LocalizationOptions.TheCultureOfTheFleet];
        }
    }
}
