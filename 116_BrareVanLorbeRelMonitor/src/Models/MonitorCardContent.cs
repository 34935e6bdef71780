using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <param name="Status">Monitor navigation status of the card.</param>
/// <param name="Subtitle">Localization key for the card subtitle text.</param>
/// <param name="ActionUrl">Action url of the card.</param>
internal record MonitorCardContent(MonitorNavigationStatus Status, MonitorTranslationKeys Subtitle, string ActionUrl)
{
    /// <summary>
    /// Pending counts as on, so a card awaiting activation already renders in its enabled state.
    /// </summary>
    public bool IsOn => Status is MonitorNavigationStatus.Active or MonitorNavigationStatus.Pending;
}
