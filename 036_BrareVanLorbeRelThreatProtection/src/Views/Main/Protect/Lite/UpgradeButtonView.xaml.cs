/*
 * Hosts an upgrade button defined in XAML and exposes four bindable dependency properties
 * (automation id, automation name, the upgrade command and a focus flag) so a parent view can set
 * them through bindings. Nothing in the code-behind reads these values; any use of them is left to
 * the markup. The control also supplies its own automation peer.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Input;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for UpgradeButtonView.xaml
/// </summary>
public partial class UpgradeButtonView : System.Windows.Controls.UserControl
{
    /// <summary>
    /// Registered with a null default, so the getter returns null until a value is set or bound;
    /// the name and command properties below follow the same rule.
    /// </summary>
    public static readonly System.Windows.DependencyProperty AutomationIdProperty =
       System.Windows.DependencyProperty.Register(nameof(AutomationId),
                    typeof(string), typeof(UpgradeButtonView), new System.Windows.PropertyMetadata(null));

    public static readonly System.Windows.DependencyProperty AutomationNameProperty =
        System.Windows.DependencyProperty.Register(nameof(AutomationName),
                     typeof(string), typeof(UpgradeButtonView), new System.Windows.PropertyMetadata(null));

    public static readonly System.Windows.DependencyProperty UpgradeCommandProperty =
        System.Windows.DependencyProperty.Register(nameof(UpgradeCommand),
                    typeof(ICommand), typeof(UpgradeButtonView), new System.Windows.PropertyMetadata(null));

    /// <summary>
    /// Defaults to false, so the getter's cast to bool always has a value to unbox even when
    /// nothing sets it.
    /// </summary>
    public static readonly System.Windows.DependencyProperty FocusWhenVisibleProperty =
       System.Windows.DependencyProperty.Register(nameof(FocusWhenVisible),
                    typeof(bool), typeof(UpgradeButtonView), new System.Windows.PropertyMetadata(false));
    public UpgradeButtonView() => InitializeComponent();

    public string AutomationId
    {
        get => (string)GetValue(AutomationIdProperty);
        set => SetValue(AutomationIdProperty, value);
    }

    public string AutomationName
    {
        get => (string)GetValue(AutomationNameProperty);
        set => SetValue(AutomationNameProperty, value);
    }

    public ICommand UpgradeCommand
    {
        get => (ICommand)GetValue(UpgradeCommandProperty);
        set => SetValue(UpgradeCommandProperty, value);
    }

    public bool FocusWhenVisible
    {
        get => (bool)GetValue(FocusWhenVisibleProperty);
        set => SetValue(FocusWhenVisibleProperty, value);
    }

    /// <summary>
    /// Replaces the default UserControl automation peer with a PassThroughAutomationPeer built
    /// around this control, which changes how the control is exposed to UI automation clients.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new PassThroughAutomationPeer(this);
}
