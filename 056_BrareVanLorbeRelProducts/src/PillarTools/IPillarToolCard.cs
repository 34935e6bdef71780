using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Products.PillarTools;

/// <summary>
/// A card in a pillar's tools panel: a bundled product or a promotion.
/// </summary>
internal interface IPillarToolCard
{
    string Product { get; }
    string Heading { get; }
    string SecondaryText { get; }
    bool IsSecondaryTextLink { get; }
    PillarToolCardImage Image { get; }
    PillarToolCardStatus Status { get; }
    IAsyncRelayCommand ClickCommand { get; }
}

/// <summary>
/// Cards needing action are listed first.
/// </summary>
internal enum PillarToolCardStatus
{
    None,
    ActionRequired,
    Locked
}

internal enum ProductLogo
{
    RalreRa,
    EvriLix,
    Meldetra,
    Coveron
}
