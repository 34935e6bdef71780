/*
 * Draws a horizontal average marker and its label on a canvas supplied by the control template.
 * OnApplyTemplate looks up the canvas, line and text parts by name. After that, a change to
 * AverageValue or MaxValue, or a new render size, calls UpdateAvgLine. UpdateAvgLine hides both
 * parts when the values are out of range; otherwise it gets the line's Y position and the label's
 * top and left from AverageLineHelper and applies them. Until the template is applied, updates do
 * nothing, and IsShown and Label only hold values without triggering any update here.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using BrareVan.UI.BarChart.Controls.Helpers;

public class BarChartAvgLine : Control
{
    public static readonly DependencyProperty IsShownProperty;
    public static readonly DependencyProperty LabelProperty;
    public static readonly DependencyProperty AverageValueProperty;
    public static readonly DependencyProperty MaxValueProperty;

    /// <summary>
    /// Template part names. If a part is missing or has another type, its field stays null and
    /// UpdateAvgLine returns early.
    /// </summary>
    private const string CanvasName = "PART_MainCanvas";
    private const string AvgLineName = "PART_AvgLine";
    private const string AvgTextName = "PART_AvgText";
    private Canvas?    _canvas;
    private Line?      _line;
    private TextBlock? _label;

    static BarChartAvgLine()
    {
        IsShownProperty = DependencyProperty.Register(
            nameof(IsShown),
            typeof(bool),
            typeof(BarChartAvgLine),
            new PropertyMetadata(true));

        LabelProperty = DependencyProperty.Register(
            nameof(Label),
            typeof(string),
            typeof(BarChartAvgLine),
            new PropertyMetadata(string.Empty));

        // AverageValue and MaxValue share one callback, so changing either one repositions the
        // line and label.
        AverageValueProperty = DependencyProperty.Register(
            nameof(AverageValue),
            typeof(double),
            typeof(BarChartAvgLine),
            new PropertyMetadata(0.0, PropertyChangedCallback));

        MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue),
            typeof(double),
            typeof(BarChartAvgLine),
            new PropertyMetadata(0.0, PropertyChangedCallback));

        DefaultStyleKeyProperty.OverrideMetadata(typeof(BarChartAvgLine), new FrameworkPropertyMetadata(typeof(BarChartAvgLine)));
    }

    public bool IsShown
    {
        get => (bool)this.GetValue(IsShownProperty);
        set => this.SetValue(IsShownProperty, value);
    }

    public string Label
    {
        get => (string)this.GetValue(LabelProperty);
        set => this.SetValue(LabelProperty, value);
    }

    public double AverageValue
    {
        get => (double)this.GetValue(AverageValueProperty);
        set => this.SetValue(AverageValueProperty, value);
    }

    public double MaxValue
    {
        get => (double)this.GetValue(MaxValueProperty);
        set => this.SetValue(MaxValueProperty, value);
    }

    /// <summary>
    /// Caches the template parts; `as` turns a wrongly typed element into null instead of throwing.
    /// </summary>
    public override void OnApplyTemplate()
    {
        this._canvas = this.Template.FindName(CanvasName, this)  as Canvas;
        this._line   = this.Template.FindName(AvgLineName, this) as Line;
        this._label  = this.Template.FindName(AvgTextName, this) as TextBlock;
    }

    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not BarChartAvgLine avgLine)
        {
            return;
        }

        avgLine.UpdateAvgLine();
    }

    /// <summary>
    /// A resize changes the canvas height that the Y position is computed from, so the line must be
    /// placed again.
    /// </summary>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        this.UpdateAvgLine();
    }

    /// <summary>
    /// Needs all three template parts; without them it returns without changing anything.
    /// </summary>
    private void UpdateAvgLine()
    {
        if (this._canvas == null ||
            this._line == null ||
            this._label == null)
        {
            return;
        }

        // The allowed range is 0 <= AverageValue <= MaxValue with MaxValue > 0. For example, max
        // 100 with avg 120 hides both parts, and so does max 0 with any average.
        if (this.MaxValue <= 0 || this.AverageValue > this.MaxValue || this.AverageValue < 0)
        {
            this._line.Visibility  = Visibility.Collapsed;
            this._label.Visibility = Visibility.Collapsed;
            return;
        }

        this._line.Visibility  = Visibility.Visible;
        this._label.Visibility = Visibility.Visible;

        // The helper receives the canvas's current ActualHeight, so the position follows the
        // canvas's laid-out size, not a requested one.
        var avgValueHeightPx = AverageLineHelper.CalculateAvgLineYPosition(this._canvas.ActualHeight, this.MaxValue, this.AverageValue);

        // Move the line
        this._line.Y1 = avgValueHeightPx;
        this._line.Y2 = avgValueHeightPx;

        // Label placement uses the label's current ActualHeight and ActualWidth along with the
        // line's Y, so it relies on the label having been measured.
        var labelTop  = AverageLineHelper.CalculateLabelTopPosition(this._label.ActualHeight, avgValueHeightPx);
        var labelLeft = AverageLineHelper.CalculateLabelLeftPosition(this._label.ActualWidth);

        // Move the label
        Canvas.SetTop(this._label, labelTop);
        Canvas.SetLeft(this._label, labelLeft);
    }
}
