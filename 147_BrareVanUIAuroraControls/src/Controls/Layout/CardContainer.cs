using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// List item that holds one card of a card list (116's MonitorCardContainer gives it its automation peer).
/// </summary>
public class CardContainer : ListBoxItem
{
}
