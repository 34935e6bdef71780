/*
 * List entry whose displayed label is Text; ToString returns Text so that controls showing an
 * item's string form display the label, while the icon settings are plain properties.
 */
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Lists;
using BrareVan.UI.Localization.Extensions;
using System.Windows.Controls;

namespace BrareVan.UI.Localization.Controls;

public class ListEntryBase : PropertyChangedBase, IListEntry
{
    public string Text { get; set; } = string.Empty;
    public bool ShowLeftIcon { get; set; }
    public bool ShowRightIcon { get; set; }
    public IconTypes LeftIconType { get; set; }
    public FlagType LeftFlagIconType { get; set; }
    public IconTypes RightIconType { get; set; }

    public override string ToString() => Text;
}
