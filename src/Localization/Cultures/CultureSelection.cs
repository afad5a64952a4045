using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Microsoft.Extensions.Options;

namespace Jalronor.Sdk.Localization.Cultures;

/// <summary>
/// Resolves the culture a request names against the cultures the application declared, and so the
/// only culture a value or a page is presented in.
/// </summary>
/// <remarks>
/// A requested culture that is not declared is walked up through its parents until a declared one
/// is found; where none is, the declared default is served.
/// </remarks>
public sealed class CultureSelection : ICultureSelection
{
    private readonly IOptionsMonitor<LocalizationOptions> _options;
    /// <summary>
    /// Replaced whole, never mutated, so a reader sees either the old table or the new one; two
    /// threads may at worst both resolve the same options.
    /// </summary>
    private Declared? _declared;

    /// <summary>Creates a selection reading the <see cref="LocalizationOptions"/> stored beside it.</summary>
    /// <exception cref="ArgumentNullException"><paramref name="options"/> is <see langword="null"/>.</exception>
    public CultureSelection(IOptionsMonitor<LocalizationOptions> options)
    {
        ArgumentNullException.ThrowIfNull(options);

        _options = options;
    }

    /// <inheritdoc />
    /// <remarks>
    /// The UI culture of the thread serving this, resolved against the declared cultures.
    /// </remarks>
    public CultureInfo Current => Resolve(CultureInfo.CurrentUICulture.Name);

    /// <inheritdoc />
    public CultureInfo Resolve(string? requestedCulture)
    {
        var declared = Cultures();

        // Blank input never reaches the parser; it always gets the default.
        if (string.IsNullOrWhiteSpace(requestedCulture))
        {
            return declared.Default;
        }

        CultureInfo culture;

        try
        {
            // Names the runtime cannot create throw CultureNotFoundException, which counts as
            // naming nothing.
            culture = CultureInfo.GetCultureInfo(requestedCulture);
        }
        catch (CultureNotFoundException)
        {
            return declared.Default;
        }

        // The chain ends at the invariant culture, whose name is empty. With only "pt" declared,
        // "pt-PT" finds "pt"; with only "pt-BR" declared, "en-GB" walks "en" and then the
        // invariant, and gets the default.
        while (!string.IsNullOrEmpty(culture.Name))
        {
            // Returns the declared instance, not the requested one, matching names
            // case-insensitively.
            if (declared.Supported.FirstOrDefault(candidate =>
                    string.Equals(candidate.Name, culture.Name, StringComparison.OrdinalIgnoreCase))
                is { } supported)
            {
                return supported;
            }

            culture = culture.Parent;
        }

        return declared.Default;
    }

    /// <summary>
    /// The declared cultures, re-resolved wherever the <see cref="LocalizationOptions"/> stored
    /// beside this one have since been replaced.
    /// </summary>
    private Declared Cultures()
    {
        LocalizationOptions options;

        try
        {
            // A reload that fails validation throws here. Once a table exists, the last good one
            // is kept; before that, the exception propagates.
            options = _options.CurrentValue;
        }
        catch (OptionsValidationException) when (_declared is { } fallback)
        {
            return fallback;
        }

        // The monitor hands out the same instance until a reload, so a reference comparison
        // detects the change without comparing the lists.
        if (_declared is { } current && ReferenceEquals(current.Options, options))
        {
            return current;
        }

        // Built before it is published, so no reader sees a half-filled table.
        var resolved = new Declared
        {
            Options = options,
            Supported = [.. options.SupportedCultures.Select(CultureInfo.GetCultureInfo)],
            Default = CultureInfo.GetCultureInfo(options.DefaultCulture ?? string.Empty)
        };

        _declared = resolved;

        return resolved;
    }

    /// <summary>What the options named, resolved once rather than per word.</summary>
    private sealed class Declared
    {
        /// <summary>The options the two tables were resolved from, for the identity check.</summary>
        public required LocalizationOptions Options { get; init; }

        /// <summary>The cultures the application answers in.</summary>
        public required IReadOnlyList<CultureInfo> Supported { get; init; }

        /// <summary>What is served when a request names none.</summary>
        public required CultureInfo Default { get; init; }
    }
}
