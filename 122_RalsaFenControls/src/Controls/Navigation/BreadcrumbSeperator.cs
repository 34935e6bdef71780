/*
 * A content control whose only code overrides the default style key metadata for this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Navigation;

internal sealed class BreadcrumbSeperator : ContentControl
{
    static BreadcrumbSeperator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbSeperator), new FrameworkPropertyMetadata(null));
    }
}
