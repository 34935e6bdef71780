using System;

namespace BrareVan.LorbeRel.Products.PillarTools;

/// <summary>
/// Represents the image displayed for a pillar tool card, whether it's a predefined logo or a URL to an external icon.
/// </summary>
internal abstract record PillarToolCardImage;

/// <summary>
/// A predefined product logo image to be displayed on a pillar tool card.
/// </summary>
internal sealed record ProductLogoImage(ProductLogo Logo) : PillarToolCardImage;

/// <summary>
/// Remote icon URLs for dark and light themes, with a product identifier to distinguish cache entries.
/// </summary>
internal sealed record RemoteIconImage(Uri DarkUrl, Uri LightUrl, string Product) : PillarToolCardImage;
