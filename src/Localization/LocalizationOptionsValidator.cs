using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Microsoft.Extensions.Options;

namespace Jalronor.Sdk.Localization;

/// <summary>
/// Rejects a declaration whose cultures the .NET does not know, and one whose
/// <see cref="LocalizationOptions.DefaultCulture"/> is none of the
/// <see cref="LocalizationOptions.SupportedCultures"/> — so a misconfigured application fails at
/// start rather than at its first request.
/// </summary>
/// <remarks>
/// The default one that is not declared at all is the culture the fleet speaks
/// (<see cref="LocalizationOptions.TheCultureOfTheFleet"/>), not one of these errors.
/// </remarks>
public sealed class LocalizationOptionsValidator : IValidateOptions<LocalizationOptions>
{
    /// <summary>
    /// Keys are in configuration's colon form, so a message names the path to correct.
    /// </summary>
    private const string DefaultCultureKey = $"{LocalizationOptions.SectionName}:{nameof(LocalizationOptions.DefaultCulture)}";
    private const string SupportedCulturesKey = $"{LocalizationOptions.SectionName}:{nameof(LocalizationOptions.SupportedCultures)}";

    /// <inheritdoc />
    public ValidateOptionsResult Validate(string? name, LocalizationOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        var failures = new List<string>();

        // A blank default is left to Required, so it is not reported twice.
        if (!string.IsNullOrWhiteSpace(options.DefaultCulture) && !Known(options.DefaultCulture))
        {
            failures.Add($"'{DefaultCultureKey}' names '{options.DefaultCulture}', " +
                         "which is no culture the .NET knows.");
        }

        // Every unknown entry is reported, not just the first, so one start lists every mistake.
        foreach (var culture in options.SupportedCultures.Where(culture => !Known(culture)))
        {
            failures.Add($"'{SupportedCulturesKey}' names '{culture}', " +
                         "which is no culture the .NET knows.");
        }

        // The else keeps the membership check from running against an empty list, which would add
        // a second, redundant failure.
        if (options.SupportedCultures.Count == 0)
        {
            failures.Add($"The {nameof(LocalizationOptions.SupportedCultures)} field " +
                         $"('{SupportedCulturesKey}') is required to name at least one culture the " +
                         "application answers in.");
        }
        else if (!string.IsNullOrWhiteSpace(options.DefaultCulture)
                 && !options.SupportedCultures.Contains(
                     options.DefaultCulture,
                     StringComparer.OrdinalIgnoreCase))
        {
            // Membership is a case-insensitive string comparison, so "pt-br" matches "pt-BR", but
            // a parent such as "pt" does not match.
            failures.Add($"The {nameof(LocalizationOptions.DefaultCulture)} " +
                         $"'{options.DefaultCulture}' ('{DefaultCultureKey}') is none of the " +
                         $"{nameof(LocalizationOptions.SupportedCultures)}, so the " +
                         "culture everything falls back to is one the application does not answer in.");
        }

        // All failures are returned together in a single result.
        return failures.Count == 0 ? ValidateOptionsResult.Success : ValidateOptionsResult.Fail(failures);
    }

    /// <remarks>
    /// Only cultures predefined by the runtime count as known.
    /// </remarks>
    private static bool Known(string culture)
    {
        // A blank entry in the supported list is reported as unknown.
        if (string.IsNullOrWhiteSpace(culture))
        {
            return false;
        }

        try
        {
            // With predefinedOnly set, the runtime throws for a name it does not predefine,
            // instead of making up a culture for any well-formed name.
            return CultureInfo.GetCultureInfo(culture, predefinedOnly: true) is not null;
        }
        catch (CultureNotFoundException)
        {
            return false;
        }
    }
}
