namespace Jalronor.Sdk.Localization.Countries;

/// <summary>A country: its code and its name.</summary>
public sealed record Country
{
    /// <summary>The country's code.</summary>
    public required string Code { get; init; }

    /// <summary>The country's name.</summary>
    public required string Name { get; init; }
}
