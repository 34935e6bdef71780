/*
 * A templated bar with a title, subtitle, rich-text subtitle, icon, title style and a list of UI
 * elements drawn in a canvas part. The canvas is rebuilt in two cases: when the template is
 * applied, which looks up PART_Canvas, and whenever CanvasContent is replaced, through the
 * property-changed callback. Each rebuild clears the canvas, adds the listed elements and sizes
 * the canvas and each FrameworkElement item to 24x24. A null or empty list collapses the canvas
 * instead. Changes made before the template is applied are skipped because the canvas is not yet
 * known. Adding items to the same list does not trigger a rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Bars.Accessibility;
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Bars;

public class BaseBar : Control
{
    private const string CanvasName = "PART_Canvas";
    /// <summary>
    /// Stays null until OnApplyTemplate finds a Canvas named PART_Canvas; it also stays null if the
    /// template's part is missing or is not a Canvas.
    /// </summary>
    private Canvas? _canvas;

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(BaseBar), new PropertyMetadata(""));

    public static readonly DependencyProperty SubtitleProperty =
        DependencyProperty.Register(nameof(Subtitle), typeof(string), typeof(BaseBar), new PropertyMetadata(""));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon), typeof(Icon), typeof(BaseBar), new PropertyMetadata(null));

    /// <summary>
    /// The callback fires only when the CanvasContent list itself is replaced, not when items are
    /// added to or removed from it.
    /// </summary>
    public static readonly DependencyProperty CanvasContentProperty =
        DependencyProperty.Register(nameof(CanvasContent), typeof(IList),
            typeof(BaseBar), new PropertyMetadata(null, PropertyChangedCallback));

    public static readonly DependencyProperty RichTextSubtitleProperty =
        DependencyProperty.Register(nameof(RichTextSubtitle), typeof(object), typeof(BaseBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty TitleStyleProperty =
        DependencyProperty.Register(nameof(TitleStyle), typeof(Style), typeof(BaseBar),
            new PropertyMetadata(null));

    static BaseBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseBar), new FrameworkPropertyMetadata(typeof(BaseBar)));
    }

    static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is BaseBar bar) bar.UpdateImageSize();
    }

    public IList CanvasContent
    {
        get => (IList)GetValue(CanvasContentProperty);
        set => SetValue(CanvasContentProperty, value);
    }

    public Icon Icon
    {
        get => (Icon)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public object RichTextSubtitle
    {
        get => GetValue(RichTextSubtitleProperty);
        set => SetValue(RichTextSubtitleProperty, value);
    }

    public Style TitleStyle
    {
        get => (Style)GetValue(TitleStyleProperty);
        set => SetValue(TitleStyleProperty, value);
    }

    public BaseBar()
    {
        // Each instance starts with its own empty List<UIElement>, so the canvas is collapsed
        // until content is supplied.
        CanvasContent = new List<UIElement>();
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Base template handling runs first so Template holds the applied template before the part
        // lookup.
        _canvas = Template.FindName(CanvasName, this) as Canvas;
        UpdateImageSize();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ControlBarAutomationPeer(this);
    }

    private void UpdateImageSize()
    {
        // Before the template is applied there is nowhere to draw; OnApplyTemplate calls this
        // again once the canvas is found.
        if (_canvas == null) return;
        _canvas.Children.Clear();
        // A null list makes the comparison false, so it is treated the same as an empty list and
        // collapses the canvas.
        if (CanvasContent?.Count > 0)
        {
            // The list is cast to IList<UIElement>; a list of another type, such as an ArrayList,
            // is passed on as null.
            _canvas.Children.AddRange(CanvasContent as IList<UIElement>);
            // Only FrameworkElement items can be sized. For example, with two images, the canvas
            // and both images end up 24 wide and 24 high.
            ConsolidateCanvasSize(CanvasContent.OfType<FrameworkElement>(), new Size(24, 24));
            _canvas.Visibility = Visibility.Visible;
        }
        else
        {
            _canvas.Visibility = Visibility.Collapsed;
        }
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
        // The canvas itself is sized along with the items, so it always matches the 24x24 item
        // size.
        SetSize(_canvas, size);
        foreach (var item in items)
        {
            SetSize(item, size);
        }
    }

    private void SetSize(FrameworkElement? element, Size size)
    {
        // Accepts a nullable element because the canvas field is nullable.
        if (element == null) return;
        element.Width = size.Width;
        element.Height = size.Height;
    }
}
