/*
 * When the hosting window itself takes keyboard focus while this view is visible, focus moves on
 * to the threat list, or to the selected filter chip if the list refuses it. The window
 * subscription follows Loaded and Unloaded.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using BrareVan.UI.Aurora.Controls.Controls.Visuals;
using BrareVan.UI.Aurora.Controls.Controls.Lists;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

public partial class ProtectionActivityView : UserControl
{
    private Window? _window;

    public ProtectionActivityView()
    {
        InitializeComponent();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Detaching first means a repeated Loaded never subscribes the same handler twice.
        OnUnloaded(sender, e);
        _window = Window.GetWindow(this);
        if (_window != null)
        {
            _window.GotKeyboardFocus += OnWindowGotKeyboardFocus;
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (_window != null)
        {
            _window.GotKeyboardFocus -= OnWindowGotKeyboardFocus;
            _window = null;
        }
    }

    private void OnWindowGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Only focus landing on the window itself counts, not on any child element.
        if (e.NewFocus != sender)
        {
            return;
        }

        // Deferred at Background priority so the checks run after the current focus change has
        // settled.
        Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            // Focus may have moved on meanwhile; then nothing is redirected.
            if (!IsVisible || Keyboard.FocusedElement != _window)
            {
                return;
            }

            if (!ThreatList.Focus())
            {
                // If no chip is selected, focus stays on the window.
                FilterChips.Children.OfType<Chip>().FirstOrDefault(chip => chip.IsSelected)?.Focus();
            }
        });
    }
}
