using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// The primary action opens PrimaryActionUrl by default, and the secondary button is optional, with
/// both of its values left null when there is none.
/// </summary>
public sealed record MonitorBannerContent(
    MonitorStateKind State,
    string Heading,
    string Body,
    string PrimaryButtonText,
    string PrimaryActionUrl,
    MonitorBannerAction PrimaryAction = MonitorBannerAction.OpenUrl,
    string? SecondaryButtonText = null,
    string? SecondaryActionUrl = null);
