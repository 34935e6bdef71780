/*
 * Carries a column's label text, identifier, selection state and tooltip heading for a template to
 * display. None of the properties has a change callback, so changes reach the view only through
 * bindings and the template.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.BarChart.Controls.Contracts;

public class ColumnLabel : Control
{
    public static readonly DependencyProperty LabelProperty;
    public static readonly DependencyProperty ColumnIdProperty;
    public static readonly DependencyProperty IsSelectedProperty;
    public static readonly DependencyProperty TooltipHeadingProperty;

    static ColumnLabel()
    {
        LabelProperty = DependencyProperty.Register(
            nameof(Label),
            typeof(string),
            typeof(ColumnLabel),
            new PropertyMetadata(string.Empty)
        );

        // Identifies the column this label belongs to; it keeps the type's default value until
        // set.
        ColumnIdProperty = DependencyProperty.Register(
            nameof(ColumnId),
            typeof(ColumnIdentifier),
            typeof(ColumnLabel),
            new PropertyMetadata(default(ColumnIdentifier))
        );

        // Starts unselected, and nothing in this class changes it.
        IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected),
            typeof(bool),
            typeof(ColumnLabel),
            new PropertyMetadata(false)
        );

        // Defaults to an empty string like Label, so bound text starts empty instead of null.
        TooltipHeadingProperty = DependencyProperty.Register(
            nameof(TooltipHeading),
            typeof(string),
            typeof(ColumnLabel),
            new PropertyMetadata(string.Empty)
        );

        // Directs default-style lookup to this type so its theme style provides the template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ColumnLabel), new FrameworkPropertyMetadata(typeof(ColumnLabel)));
    }

    public string Label
    {
        get => (string)this.GetValue(LabelProperty);
        set => this.SetValue(LabelProperty, value);
    }

    public ColumnIdentifier ColumnId
    {
        get => (ColumnIdentifier)this.GetValue(ColumnIdProperty);
        set => this.SetValue(ColumnIdProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)this.GetValue(IsSelectedProperty);
        set => this.SetValue(IsSelectedProperty, value);
    }

    public string TooltipHeading
    {
        get => (string)this.GetValue(TooltipHeadingProperty);
        set => this.SetValue(TooltipHeadingProperty, value);
    }
}
