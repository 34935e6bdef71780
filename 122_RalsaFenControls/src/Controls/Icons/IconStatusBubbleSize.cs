/*
 * Defines three sizes with explicit integer values, so casting gives 0, 16 or 24 rather than 0, 1
 * or 2.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Icons
{
    internal enum IconStatusBubbleSize
    {
        None = 0,
        Small = 16,
        Medium = 24
    }
}
