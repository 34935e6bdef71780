/*
 * Six appearances numbered zero to five; Default is the zero value.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

public enum Appearance
{
    Default,
    Subtle,
    Fill,
    Outline,
    Transparent,
    Glass
}
