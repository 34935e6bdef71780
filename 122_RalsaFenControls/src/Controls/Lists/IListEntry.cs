/*
 * Describes the data behind one list row: its text, plus optional left and right icons chosen by
 * type, with a flag type for the left icon. A derived interface adds a WPF Button and its caption.
 */
using RalsaFen.Controls.Controls.Icons;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Lists;

public interface IListEntry
{
    bool ShowLeftIcon { get; set; }

    bool ShowRightIcon { get; set; }

    IconTypes LeftIconType { get; set; }

    FlagType LeftFlagIconType { get; set; }

    IconTypes RightIconType { get; set; }

    string Text { get; set; }
}

public interface IListEntryWithButton : IListEntry
{
    Button Button { get; set; }

    string Caption { get; set; }
}
