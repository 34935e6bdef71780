namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// The border inside a popover or tooltip template (part "Border"); its margin is the shadow room.
/// </summary>
public class InnerBorder : Border
{
}
