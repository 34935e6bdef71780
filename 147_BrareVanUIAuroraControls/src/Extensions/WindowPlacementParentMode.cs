namespace BrareVan.UI.Aurora.Controls.Extensions;

/// <summary>
/// Specifies how the parent window should be determined when attaching tooltip content.
/// </summary>
public enum WindowPlacementParentMode
{
    /// <summary>
    /// Use <see cref="System.Windows.Window.Owner"/> to locate the placement target window.
    /// </summary>
    Owner,

    /// <summary>
    /// Walk up the visual tree and use <see cref="System.Windows.Window.GetWindow(System.Windows.DependencyObject)"/>.
    /// </summary>
    ParentWindow
}
