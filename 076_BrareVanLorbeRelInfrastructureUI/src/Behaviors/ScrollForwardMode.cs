/*
 * Modes for ScrollForwarder: off, vertical forwarding only, or horizontal first.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Behaviors;

public enum ScrollForwardMode
{
    Disabled,
    Vertical,
    Both
}
