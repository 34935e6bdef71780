using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <param name="Status">Monitor navigation status of the card.</param>
/// <param name="Subtitle">Localization key for the card subtitle text.</param>
/// <param name="ActionUrl">Action url of the card.</param>
internal record MonitorCardContent(MonitorNavigationStatus Status, MonitorTranslationKeys Subtitle, string? ActionUrl)
{
    /// <summary>
    /// An asset pending verification counts as on, so such a card already renders in its enabled state.
    /// </summary>
    public bool IsOn => Status is MonitorNavigationStatus.On or MonitorNavigationStatus.AssetPending;
}
