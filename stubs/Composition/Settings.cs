// Stands in for the Jalronor SDK's composition package, which is not published: only what the
// localization module calls.
using System;
using System.Collections.Generic;

namespace Jalronor.Sdk.Composition.Settings;

/// <summary>The sections of the configuration an application defines as its settings.</summary>
public sealed class AppSettings
{
    private readonly List<AppSettingDefinition> _definitions = [];

    /// <summary>The sections defined so far.</summary>
    public IReadOnlyList<AppSettingDefinition> Definitions => _definitions;

    /// <summary>Defines <paramref name="sectionName"/> as bound to <typeparamref name="TOptions"/>.</summary>
    /// <returns>These settings, for chaining.</returns>
    public AppSettings Define<TOptions>(string sectionName)
        where TOptions : class
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(sectionName);

        _definitions.Add(new AppSettingDefinition(sectionName, typeof(TOptions)));
        return this;
    }
}

/// <summary>A section of the configuration and the options type it is bound to.</summary>
public sealed record AppSettingDefinition(string SectionName, Type OptionsType);

/// <summary>How a setting is written: metadata only.</summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class SettingAttribute : Attribute
{
    /// <summary>The value used where the configuration names none.</summary>
    public string? DefaultValue { get; set; }

    /// <summary>The form of the setting.</summary>
    public SettingFormat Format { get; set; }

    /// <summary>The form of each item of an array.</summary>
    public SettingFormat ItemFormat { get; set; }
}

/// <summary>The form a setting is written in.</summary>
public enum SettingFormat
{
    /// <summary>A plain text.</summary>
    Text,

    /// <summary>A list of items.</summary>
    Array
}
