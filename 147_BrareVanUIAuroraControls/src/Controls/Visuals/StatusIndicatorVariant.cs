/*
 * Six status variants, numbered zero to five from Neutral to Loading.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

public enum StatusIndicatorVariant
{
    Neutral,
    Success,
    Warning,
    Critical,
    Locked,
    Loading
}
