using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// The button runs Action (opening Url by default); the footer link is optional, with both of its
/// values left null when there is none.
/// </summary>
public sealed record MonitorBannerContent(
    MonitorStateKind State,
    string Title,
    string Subtitle,
    string ButtonText,
    string? Url,
    MonitorBannerAction Action = MonitorBannerAction.OpenUrl,
    string? FooterUrlText = null,
    string? FooterUrl = null);
