/*
 * An empty modal element record deriving from BaseElement, left out of code coverage measurement.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification.Elements;

[ExcludeFromCodeCoverage]
public sealed record UnknownElement : BaseElement
{
}
