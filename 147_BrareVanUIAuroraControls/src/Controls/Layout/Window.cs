using System.ComponentModel;
using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Custom window class with additional properties for child window behavior and UI customization.
/// </summary>
public class Window : System.Windows.Window
{
    /// <summary>
    /// Read-only key: ParentWindow can only be set through the protected setter.
    /// </summary>
    internal static readonly DependencyPropertyKey ParentWindowPropertyKey = DependencyProperty.RegisterReadOnly(
        nameof(ParentWindow),
        typeof(System.Windows.Window),
        typeof(Window),
        new FrameworkPropertyMetadata(default(System.Windows.Window)));

    private bool _isLocationSet;

    /// <summary>
    /// Initializes a new instance of the <see cref="Window"/> class.
    /// </summary>
    public Window()
    {
        // A weak subscription to this window's own Closing event.
        WeakEventManager<Window, CancelEventArgs>.AddHandler(this, nameof(Closing), OnClosing);
        // Centre on screen by default. The first activation may switch this to manual placement.
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
    }

    static Window()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(typeof(Window)));
    }

    /// <summary>
    /// Gets a value indicating the parent window of the current window; <see langword="null"/> if not set.
    /// </summary>
    public System.Windows.Window? ParentWindow
    {
        get => (System.Windows.Window?)GetValue(ParentWindowPropertyKey.DependencyProperty);
        protected set => SetValue(ParentWindowPropertyKey, value);
    }

    /// <summary>
    /// Updates the window location based on its parent window.
    /// </summary>
    public void UpdateWindowLocation()
    {
        // With a parent or owner, the window is centred on it through PanelPlacementCalculator.
        // Otherwise it centres on screen.
        if (ParentWindow == null && Owner == null)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        else
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            PanelPlacementCalculator.CenterWindowWithShadow(this, WindowPlacementParentMode.ParentWindow);
        }

        _isLocationSet = true;
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // try set owner if possible
        var mainWindow = Application.Current?.MainWindow;
        // The main window becomes owner only when it is a different window and currently visible.
        if (this != mainWindow && mainWindow != null && mainWindow.IsVisible)
        {
            Owner = mainWindow;
            ParentWindow = mainWindow;
        }

        // An empty title, or one equal to the DataContext text, is replaced by a real owner title.
        if (string.IsNullOrWhiteSpace(Title) || Title == DataContext?.ToString())
        {
            if (Owner?.Title != null && Owner.Title != Owner.ToString() && Owner.Title != Owner.DataContext?.ToString())
            {
                Title = Owner.Title;
            }
        }
    }

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);

        // Placement happens once, on first activation, so later activations never move the window.
        if (_isLocationSet)
        {
            return;
        }

        UpdateWindowLocation();
        _isLocationSet = true;
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new WindowAutomationPeer(this);
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        // Returns focus to the owner while this window is closing.
        Owner?.Focus();
    }
}
