using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Jalronor.Sdk.Composition.Settings;

namespace Jalronor.Sdk.Localization;

/// <summary>
/// The cultures an application answers in, bound from the <c>Localization</c> section and
/// validated at start.
/// </summary>
/// <example>
/// <para>Consolidated in appsettings.json:</para>
/// <code>
/// "Localization": { "SupportedCultures": [ "pt-BR", "en-US" ], "DefaultCulture": "pt-BR" }
/// </code>
/// </example>
public sealed class LocalizationOptions
{
    /// <summary>
    /// Shared by the binding, the app-setting definition and the validator's messages. The
    /// validator names keys with it, such as "Localization:DefaultCulture", so renaming it changes
    /// all three.
    /// </summary>
    public const string SectionName = "Localization";

    /// <summary>
    /// The culture used wherever the configuration names none.
    /// </summary>
    public const string TheCultureOfTheFleet = "pt-BR";

    /// <summary>The culture everything falls back to.</summary>
    [Required(AllowEmptyStrings = false)]
    [Setting(DefaultValue = TheCultureOfTheFleet)]
    public string DefaultCulture { get; set; } = null!;

    /// <summary>
    /// The cultures the application answers in — the bounds of what may be stored or chosen
    /// beside a request.
    /// </summary>
    [Required]
    [Setting(
        Format = SettingFormat.Array,
        ItemFormat = SettingFormat.Text,
        DefaultValue = TheCultureOfTheFleet)]
    public IList<string> SupportedCultures { get; set; } = [];
}
