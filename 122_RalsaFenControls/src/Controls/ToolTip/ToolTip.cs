/*
 * Extends the WPF tooltip with its own default style key, keeps a reference to the Border named
 * ToolTipBorder in its applied template, and lets owners release its placement callback, placement
 * target and that border through Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalsaFen.Controls.Controls.ToolTip;

public sealed class ToolTip : System.Windows.Controls.ToolTip, IDisposable
{
    private const string BorderName = "ToolTipBorder";
    private readonly object _lock = new();

    static ToolTip()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTip), new FrameworkPropertyMetadata(typeof(ToolTip)));
    }

    public Border ToolTipBorder { get; private set; }

    public override void OnApplyTemplate()
    {
        SetToolTipBorder();
        base.OnApplyTemplate();
    }

    public void SetToolTipBorder()
    {
        // Null when the template has no element by that name or it is not a Border.
        ToolTipBorder = Template.FindName(BorderName, this) as Border;
    }

    public void Dispose()
    {
        try
        {
            lock (_lock)
            {
                CustomPopupPlacementCallback = null;
                PlacementTarget = null;
                ToolTipBorder = null;
            }
        }
        catch
        {
            /* suppress any errors related to disposed objects */
        }
    }
}
