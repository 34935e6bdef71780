/*
 * Minimal tab data: a name and an optional icon chosen by IconTypes.
 */
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Tab;

public interface ITabItem
{
    string Name { get; set; }

    bool ShowIcon { get; set; }

    IconTypes IconType { get; set; }
}
