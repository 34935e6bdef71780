/*
 * Adds a numeric badge value and its own HideBadge flag, which is kept apart from the inherited
 * BadgeIsHidden.
 */
namespace RalsaFen.Controls.Controls.Tab;

public interface ITabItemWithNumberBadge : ITabItemWithBadge
{
    int BadgeValue { get; set; }

    bool HideBadge { get; set; }
}
