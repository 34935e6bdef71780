/*
 * A WPF control whose look comes from a theme style keyed to its own type, and which asks for
 * keyboard focus whenever a mouse button is pressed on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Controls;

public class BlockingOverlay : Control
{
    static BlockingOverlay()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BlockingOverlay), new FrameworkPropertyMetadata(typeof(BlockingOverlay)));
    }

    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseDown(e);
        Focus();
        Keyboard.Focus(this);
    }
}
