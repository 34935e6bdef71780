/*
 * Base window for Dialog and PopupWindow: during initialization it takes the visible application
 * main window as owner, borrows the owner's title when its own looks unset, and applies the shared
 * WindowStyle. On first activation it positions itself relative to the owner, and it reports
 * through the custom automation peer.
 */
using RalsaFen.Controls.Controls.Window.Accessability;

using System;
using System.Windows;
using System.Windows.Automation.Peers;

namespace RalsaFen.Controls.Controls.Window;

public class MelranexWindow : System.Windows.Window
{
    private const string PathToWindowStyle = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Window/MelranexWindow.xaml";
    private const string WindowStyleKey = "WindowStyle";

    private bool _isLocationSet;
    public System.Windows.Window? ParentWindow { get; set; }
    public bool AlignToCenter { get; set; } = true;

    static MelranexWindow()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MelranexWindow), new FrameworkPropertyMetadata(typeof(MelranexWindow)));
    }

    public MelranexWindow()
    {
        // Returns focus to the owner as closing starts; a window without an owner skips this.
        Closing += (_, _) => Owner?.Focus();
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
        var appMainWindow = Application.Current?.MainWindow;
        // Skipped for the main window itself and when there is no main window or it is hidden.
        if (!ReferenceEquals(this, appMainWindow) && appMainWindow is not null && appMainWindow.IsVisible)
        {
            Owner = appMainWindow;
            ParentWindow = Owner;
        }

        // Blank titles and titles equal to the DataContext's ToString text count as unset; the
        // owner's title is copied only when it differs from both the owner's and its DataContext's
        // ToString text.
        if (string.IsNullOrWhiteSpace(Title) ||
            Title
                .Equals(DataContext?.ToString()))
        {
            var ownerTitle = Owner?.Title;
            if (ownerTitle is not null &&
                ownerTitle != Owner?.ToString() &&
                ownerTitle != Owner?.DataContext?.ToString())
            {
                Title = ownerTitle;
            }
        }

        var resourceDictionary = new ResourceDictionary { Source = new Uri(PathToWindowStyle) };
        if (resourceDictionary[WindowStyleKey] is Style windowStyle)
        {
            Style = windowStyle;
        }
    }

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);
        // Placement runs once, on the first activation; later activations leave the window where
        // it is.
        if (_isLocationSet)
        {
            return;
        }

        UpdateWindowLocation();
        _isLocationSet = true;
    }

    public void UpdateWindowLocation()
    {
        if (ParentWindow == null && Owner == null)
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        else
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Helpers.PanelPlacementCalculator.CenterWindowWithShadow(this, WindowPlacementParentMode.ParentWindow);
        }

        _isLocationSet = true;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessability.WindowAutomationPeer(this);
    }
}
