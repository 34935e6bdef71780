namespace BrareVan.FendaTo.Core.Models;

/// <summary>
/// Record struct, so two values with the same flags compare equal; every field defaults to null,
/// meaning the subscription status could not be determined.
/// </summary>
public record struct AppsSubscriptions
{
    /// <summary>
    /// True if user has valid Meldetra subscription, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? Meldetra { get; set; }

    /// <summary>
    /// True if user has valid EvriLix subscription, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? EvriLix { get; set; }

    /// <summary>
    /// True if user has valid RalreRa subscription, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? RalreRa { get; set; }

    /// <summary>
    /// True if user has valid MelranexProtect subscription, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? MelranexProtect { get; set; }
}
