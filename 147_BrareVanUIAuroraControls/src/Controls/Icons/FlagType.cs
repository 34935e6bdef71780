namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// Flag drawings, looked up as "{FlagType}FlagImageDrawing". None shows no flag.
/// </summary>
public enum FlagType
{
    None
}
