/*
 * Contract for a featured banner's display data: badge icon and text, title, subtitle and name,
 * plus a button and a hyperlink, each with its own text, async command and automation id.
 */
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Controls.Icons;

namespace BrareVan.LorbeRel.Products.FeaturedBanner.Banners;

internal interface IFeaturedProductBanner
{
    IconTypes BadgeIconType { get; }
    string BadgeText { get; }
    string ButtonAutomationId { get; }
    string ButtonText { get; }
    AsyncRelayCommand ButtonCommand { get; }
    string SubtitleText { get; }
    string TitleText { get; }
    string Name { get; }
    string HyperlinkText { get; }
    AsyncRelayCommand HyperlinkCommand { get; }
    string HyperlinkAutomationId { get; }
}
