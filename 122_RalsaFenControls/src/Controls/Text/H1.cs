using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Text;

/// <summary>Top-level heading text.</summary>
public class H1 : TextBlock
{
    static H1() => FontSizeProperty.OverrideMetadata(typeof(H1), new FrameworkPropertyMetadata(24.0));
}
