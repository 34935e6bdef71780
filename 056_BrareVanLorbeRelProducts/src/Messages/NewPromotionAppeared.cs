using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.Messages;

/// <summary>
/// Notifies that a new promotion appeared.
/// </summary>
public sealed record NewPromotionAppeared : IBaseEvent, INotification;
