namespace BrareVan.FendaTo.Core.Models;

/// <summary>
/// Plain struct of tri-state flags: a default value has every field null, meaning unknown, not
/// false, so an unset field must not be read as "not set up".
/// </summary>
public struct AppsSetup
{
    /// <summary>
    /// True if Meldetra app is setup, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? Meldetra { get; set; }

    /// <summary>
    /// True if MelranexProtect app is setup, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? MelranexProtect { get; set; }

    /// <summary>
    /// True if EvriLix app has master password setup, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? EvriLixMasterPassword { get; set; }

    /// <summary>
    /// True if RalreRa app has master password setup, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? RalreRaMasterPassword { get; set; }

    /// <summary>
    /// True if EvriLix app is installed, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? EvriLixUsed { get; set; }

    /// <summary>
    /// True if RalreRa app is installed, false otherwise. <b>null</b> - unable to determine status.
    /// </summary>
    public bool? RalreRaUsed { get; set; }
}
