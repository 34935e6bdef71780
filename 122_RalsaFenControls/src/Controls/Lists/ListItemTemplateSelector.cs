/*
 * Chooses the data template for a list item from its runtime type and a few display flags. Entries
 * with a button, plain entries and bare strings each get their own template. Either kind of entry
 * switches to an icon-only template when it shows only the left icon and has no usable text. Each
 * chosen template passes a Guard check before it is returned, and any other item falls back to the
 * base selector.
 */
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Lists;

internal sealed class ListItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate ListItemWithIconTemplate { get; set; }

    public DataTemplate ListItemWithIconAndButtonTemplate { get; set; }

    public DataTemplate IconOnlyListEntryTemplate { get; set; }

    public DataTemplate ListItemTextOnlyTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        switch (item)
        {
            // This case is tested before IListEntry, so an item that implements both interfaces
            // always takes this branch.
            case IListEntryWithButton listItemWithButton:
                // Icon-only needs a left icon, no right icon, blank or whitespace text, and a
                // button that is not Visible. A null Button also counts, because null != Visible.
                // For example, text "  " with a Collapsed button yields the icon-only template.
                if (listItemWithButton.ShowLeftIcon && !listItemWithButton.ShowRightIcon
                    && string.IsNullOrWhiteSpace(listItemWithButton.Text)
                    && listItemWithButton.Button?.Visibility != Visibility.Visible)
                {
                    Guard.ThrowIfArgumentNull(this.IconOnlyListEntryTemplate, nameof(this.IconOnlyListEntryTemplate));

                    return this.IconOnlyListEntryTemplate;
                }

                Guard.ThrowIfArgumentNull(this.ListItemWithIconAndButtonTemplate, nameof(this.ListItemWithIconAndButtonTemplate));

                return this.ListItemWithIconAndButtonTemplate;

            case IListEntry listItem:
                // This is the same test without the button condition, so text consisting only of
                // spaces still counts as empty.
                if (listItem.ShowLeftIcon && !listItem.ShowRightIcon &&
                    string.IsNullOrWhiteSpace(listItem.Text))
                {
                    Guard.ThrowIfArgumentNull(this.IconOnlyListEntryTemplate, nameof(this.IconOnlyListEntryTemplate));

                    return this.IconOnlyListEntryTemplate;
                }

                Guard.ThrowIfArgumentNull(this.ListItemWithIconTemplate, nameof(this.ListItemWithIconTemplate));

                return this.ListItemWithIconTemplate;

            case string _:
                Guard.ThrowIfArgumentNull(this.ListItemTextOnlyTemplate, nameof(this.ListItemTextOnlyTemplate));

                return this.ListItemTextOnlyTemplate;
        }

        // For any other item type, including null, the base DataTemplateSelector returns null.
        return base.SelectTemplate(item, container);
    }
}
