/*
 * A templated bar that builds on ControlBar with a collection of context-menu items, an IsCropped
 * flag and a right-side icon. It hands its own values to named parts of its template. When the
 * template is applied, it gives ContextMenuItems to the ContextMenuButton part and CanvasContent
 * to the TitleBar part. It then makes the title bar apply its template so that bar's canvas is
 * built from that content. This forwarding happens only in OnApplyTemplate, so this class does not
 * push either property to the parts when it is replaced later.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Markup;
using RalsaFen.Controls.Controls.Bars.Accessibility;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.ContextMenu;
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Bars;

/// <summary>
/// Child content written inside the element in XAML is assigned to the inherited Control property.
/// </summary>
[ContentProperty("Control")]
public class ActionBar : ControlBar
{
    /// <summary>
    /// Part names looked up in OnApplyTemplate; if the template names a part differently, that part
    /// is silently skipped.
    /// </summary>
    private const string ContextMenuButtonName = "ContextMenuButton";
    private const string TitleBarName = "TitleBar";

    public static readonly DependencyProperty ContextMenuItemsProperty =
        DependencyProperty.Register(nameof(ContextMenuItems), typeof(ObservableCollection<MenuItem>),
            typeof(ActionBar),
            new PropertyMetadata());

    public static readonly DependencyProperty IsCroppedProperty = DependencyProperty.Register(nameof(IsCropped),
        typeof(bool), typeof(ActionBar),
        new PropertyMetadata(false));
    
    public static readonly DependencyProperty RightSideIconProperty = DependencyProperty.Register(nameof(RightSideIcon),
        typeof(Icon), typeof(ActionBar),
        new PropertyMetadata(null));

    static ActionBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ActionBar),
            new FrameworkPropertyMetadata(typeof(ActionBar)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ControlBarAutomationPeer(this);
    }

    public bool IsCropped
    {
        get => (bool)GetValue(IsCroppedProperty);
        set => SetValue(IsCroppedProperty, value);
    }

    public ObservableCollection<MenuItem> ContextMenuItems
    {
        get => (ObservableCollection<MenuItem>)GetValue(ContextMenuItemsProperty);
        set => SetValue(ContextMenuItemsProperty, value);
    }

    /// <summary>
    /// The metadata gives no default collection, so without this each bar would start with a null
    /// ContextMenuItems; every instance gets its own empty collection here.
    /// </summary>
    public ActionBar()
    {
        ContextMenuItems = new ObservableCollection<MenuItem>();
    }

    public Icon RightSideIcon
    {
        get => (Icon)GetValue(RightSideIconProperty);
        set => SetValue(RightSideIconProperty, value);
    }

    public override void OnApplyTemplate()
    {
        // The item collection reaches the button only here; a template without a ContextMenuButton
        // part leaves the items unused.
        if (Template.FindName(ContextMenuButtonName, this) is ContextMenuButton contextMenuButton)
        {
            contextMenuButton.ContextMenuItems = ContextMenuItems;
        }

        if (Template.FindName(TitleBarName, this) is BaseBar titleBar)
        {
            // Setting CanvasContent on the title bar runs BaseBar's change callback, which
            // rebuilds its canvas if that bar's canvas part is already known.
            titleBar.CanvasContent = CanvasContent;
            // If the title bar's template has not been applied yet, this applies it now, and its
            // OnApplyTemplate then finds the canvas and fills it with the content just set.
            titleBar.ApplyTemplate();
        }

        base.OnApplyTemplate();
    }
}
