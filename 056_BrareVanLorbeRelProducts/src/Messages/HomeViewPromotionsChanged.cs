using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.Messages;

/// <summary>
/// Indicates that the promotions shown in the home page changed.
/// </summary>
public sealed record HomeViewPromotionsChanged : IBaseEvent;
