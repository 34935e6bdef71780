/*
 * Builds a frozen clip geometry for a rectangle of the bound width and height, with a separate
 * radius on each corner. A multi-binding must supply width, height and a CornerRadius in that
 * order. A wrong count, a wrong type or a non-positive size yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Converters;

public sealed class RoundedRectClipConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not { Length: 3 } || values[0] is not double actualWidth
            || values[1] is not double actualHeight
            || values[2] is not CornerRadius cr
            || actualWidth <= 0 || actualHeight <= 0)
        {
            return DependencyProperty.UnsetValue;
        }

        // Each radius is capped at half the shorter side, so opposite arcs never overlap. For
        // example, 100x40 with a radius of 30 gives a max of 20, and every corner uses 20.
        var max = Math.Min(actualWidth, actualHeight) / 2;
        var tl = Math.Min(cr.TopLeft, max);
        var tr = Math.Min(cr.TopRight, max);
        var br = Math.Min(cr.BottomRight, max);
        var bl = Math.Min(cr.BottomLeft, max);

        var geom = new StreamGeometry();
        using (var sgc = geom.Open())
        {
            // The outline starts just right of the top-left arc and runs clockwise, drawing each
            // straight edge and then its corner arc, and ends back at the start.
            sgc.BeginFigure(new Point(tl, 0), isFilled: true, isClosed: true);
            sgc.LineTo(new Point(actualWidth - tr, 0), true, false);
            sgc.ArcTo(new Point(actualWidth, tr), new Size(tr, tr), 0, false, SweepDirection.Clockwise, true, false);
            sgc.LineTo(new Point(actualWidth, actualHeight - br), true, false);
            sgc.ArcTo(new Point(actualWidth - br, actualHeight), new Size(br, br), 0, false, SweepDirection.Clockwise, true, false);
            sgc.LineTo(new Point(bl, actualHeight), true, false);
            sgc.ArcTo(new Point(0, actualHeight - bl), new Size(bl, bl), 0, false, SweepDirection.Clockwise, true, false);
            sgc.LineTo(new Point(0, tl), true, false);
            sgc.ArcTo(new Point(tl, 0), new Size(tl, tl), 0, false, SweepDirection.Clockwise, true, false);
        }
        // Freezing makes the geometry read-only and usable from other threads.
        geom.Freeze();
        return geom;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
