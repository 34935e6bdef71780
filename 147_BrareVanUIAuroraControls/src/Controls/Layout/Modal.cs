using BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Dialog window with its ButtonSet at the foot; DialogTypeName is what screen readers announce as its type.
/// </summary>
public class Modal : System.Windows.Window
{
    public static readonly DependencyProperty ButtonSetProperty = DependencyProperty.Register(
        nameof(ButtonSet), typeof(ModalButtonSet), typeof(Modal));

    public static readonly DependencyProperty DialogTypeNameProperty = DependencyProperty.Register(
        nameof(DialogTypeName), typeof(string), typeof(Modal));

    static Modal()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Modal), new FrameworkPropertyMetadata(typeof(Modal)));
    }

    public ModalButtonSet? ButtonSet
    {
        get => (ModalButtonSet?)GetValue(ButtonSetProperty);
        set => SetValue(ButtonSetProperty, value);
    }

    public string? DialogTypeName
    {
        get => (string?)GetValue(DialogTypeNameProperty);
        set => SetValue(DialogTypeNameProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer() => new ModalAutomationPeer(this);
}
