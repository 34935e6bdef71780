namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
///     Represents a custom tooltip with enhanced functionality.
/// </summary>
public class ToolTip : System.Windows.Controls.ToolTip, IDisposable
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ToolTip" /> class.
    /// </summary>
    public ToolTip()
    {
    }

    static ToolTip()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTip), new FrameworkPropertyMetadata(typeof(ToolTip)));
    }

    private readonly object _lock = new();

    /// <summary>
    /// Clears the placement references. The lock serializes Dispose calls on this instance, and all
    /// exceptions are swallowed so Dispose never throws.
    /// </summary>
    public void Dispose()
    {
        try
        {
            lock (_lock)
            {
                CustomPopupPlacementCallback = null;
                PlacementTarget = null;
            }
        }
        catch { }
    }
}
