/*
 * Fills the banner slot when no promotion applies: every text and automation id is empty, the
 * badge icon is None, and only Name carries a value.
 */
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Controls.Icons;

namespace BrareVan.LorbeRel.Products.FeaturedBanner.Banners;

internal class NullBanner : IFeaturedProductBanner
{
    public IconTypes BadgeIconType => IconTypes.None;

    public string BadgeText => string.Empty;

    public string ButtonAutomationId => string.Empty;

    public string ButtonText => string.Empty;

    /// <summary>
    /// Both commands are null rather than no-op commands, so there is nothing to execute.
    /// </summary>
    public AsyncRelayCommand ButtonCommand => null;

    public string SubtitleText => string.Empty;

    public string TitleText => string.Empty;

    public string Name => "nullBanner";

    public string HyperlinkText => string.Empty;

    public AsyncRelayCommand HyperlinkCommand => null;

    public string HyperlinkAutomationId => string.Empty;
}
