namespace Jalronor.Sdk.Localization.Formatting;

/// <summary>Whether an amount of money is written with its places of cents.</summary>
public enum MoneyPlaces
{
    /// <summary>The places of cents are always written.</summary>
    Always,

    /// <summary>The places of cents are dropped where the amount is whole.</summary>
    DroppedWhenWhole
}
