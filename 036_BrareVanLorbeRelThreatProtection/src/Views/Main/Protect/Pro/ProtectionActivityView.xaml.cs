/*
 * Moves keyboard focus back into this view when its host window itself receives focus. While the
 * view is loaded, it subscribes to the window's GotKeyboardFocus event, and it unsubscribes on
 * unload. When focus lands on the window element, a background-priority dispatcher callback first
 * tries to focus ThreatList. If that fails, it focuses the selected filter chip.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BrareVan.UI.Aurora.Controls.Controls.Visuals;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

/// <summary>
/// Interaction logic for ProtectionActivityView.xaml
/// </summary>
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
        // Removes any earlier window subscription first, so repeated Loaded events never stack
        // duplicate handlers.
        OnUnloaded(sender, e);

        _window = Window.GetWindow(this);

        if (_window is not null)
        {
            _window.GotKeyboardFocus += OnWindowGotKeyboardFocus;
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (_window is not null)
        {
            _window.GotKeyboardFocus -= OnWindowGotKeyboardFocus;
            _window = null;
        }
    }

    private void OnWindowGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Focus moving to a child element is ignored; only focus landing on the window itself
        // counts.
        if (e.NewFocus != sender)
        {
            return;
        }

        Dispatcher.BeginInvoke(
            DispatcherPriority.Background,
            new Action(() =>
            {
                // The callback rechecks its conditions because visibility or focus may change
                // before it runs; a successful ThreatList focus ends it here.
                if (!IsVisible || Keyboard.FocusedElement != _window || ThreatList.Focus())
                {
                    return;
                }

                FilterChips.Children
                    .OfType<Chip>()
                    .FirstOrDefault(chip => chip.IsSelected)?
                    .Focus();
            }));
    }
}
