/*
 * Extends a tab item with tooltip text and a badge that carries a State and a hidden flag.
 */
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Tab;

public interface ITabItemWithBadge : ITabItem
{
    string ToolTipText { get; set; }

    State BadgeState { get; set; }

    bool BadgeIsHidden { get; set; }
}
