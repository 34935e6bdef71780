/*
 * Control holding a title, template content and a list of UI elements that are placed on a canvas
 * named PART_Canvas in its template. When the template is applied, the canvas is looked up and
 * filled with the CanvasContent elements. The canvas and each framework element in the list are
 * sized to CanvasContentSize, which is 350 by 200 unless set. With no elements the canvas is
 * collapsed. The canvas is filled only in OnApplyTemplate, since no property here has a change
 * callback.
 */
#nullable disable
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RalsaFen.Controls.Templates.RichContentTemplate;

/// <summary>
/// Child XAML written inside the element is assigned to TemplateContent rather than to
/// UserControl's Content.
/// </summary>
[ContentProperty("TemplateContent")]
public sealed class RichContentTemplate : UserControl
{
    public static readonly DependencyProperty TitleProperty;
    public static readonly DependencyProperty CanvasContentProperty;
    public static readonly DependencyProperty TemplateContentProperty;
    public static readonly DependencyProperty CanvasContentSizeProperty;
    private const string CanvasName = "PART_Canvas";
    private static readonly Size DefaultCanvasSize = new Size(350.0, 200.0);
    private Canvas _canvas;

    static RichContentTemplate()
    {
        TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(RichContentTemplate), new PropertyMetadata(null));
        CanvasContentProperty = DependencyProperty.Register("CanvasContent", typeof(IList), typeof(RichContentTemplate), new PropertyMetadata(null));
        TemplateContentProperty = DependencyProperty.Register("TemplateContent", typeof(object), typeof(RichContentTemplate), new PropertyMetadata(null));
        CanvasContentSizeProperty = DependencyProperty.Register("CanvasContentSize", typeof(Size), typeof(RichContentTemplate), new PropertyMetadata(DefaultCanvasSize));
        // Makes WPF look up a default style keyed by this type rather than by UserControl.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RichContentTemplate), new FrameworkPropertyMetadata(typeof(RichContentTemplate)));
    }

    public RichContentTemplate()
    {
        // Each instance gets its own list here; a list given as the registered default value would
        // be shared by every instance.
        CanvasContent = new List<UIElement>();
    }

    public IList CanvasContent
    {
        get
        {
            return (IList)GetValue(CanvasContentProperty);
        }
        set
        {
            SetValue(CanvasContentProperty, value);
        }
    }

    public string Title
    {
        get
        {
            return (string)GetValue(TitleProperty);
        }
        set
        {
            SetValue(TitleProperty, value);
        }
    }

    public object TemplateContent
    {
        get
        {
            return GetValue(TemplateContentProperty);
        }
        set
        {
            SetValue(TemplateContentProperty, value);
        }
    }

    public Size CanvasContentSize
    {
        get
        {
            return (Size)GetValue(CanvasContentSizeProperty);
        }
        set
        {
            SetValue(CanvasContentSizeProperty, value);
        }
    }

    public override void OnApplyTemplate()
    {
        // Null when the template has no part of that name or it is not a Canvas; UpdateImageSize
        // then does nothing.
        _canvas = (Template.FindName(CanvasName, this) as Canvas);
        base.OnApplyTemplate();
        UpdateImageSize();
    }

    private void UpdateImageSize()
    {
        if (_canvas == null)
        {
            return;
        }
        // Emptied before refilling so the children match CanvasContent.
        _canvas.Children.Clear();
        if (CanvasContent != null && CanvasContent.Count > 0)
        {
            // The as cast means a CanvasContent that is not an IList<UIElement> is passed as null;
            // the default List<UIElement> fits.
            _canvas.Children.AddRange(CanvasContent as IList<UIElement>);
            // Only FrameworkElement items are resized, as Width and Height are defined there;
            // other items keep their own size.
            ConsolidateCanvasSize(CanvasContent.OfType<FrameworkElement>(), CanvasContentSize);
            _canvas.Visibility = Visibility.Visible;
            return;
        }
        _canvas.Visibility = Visibility.Collapsed;
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
        SetSize(_canvas, size);
        foreach (FrameworkElement item in items)
        {
            SetSize(item, size);
        }
    }

    private void SetSize(FrameworkElement element, Size size)
    {
        if (element == null)
        {
            return;
        }
        // Example: with the default size, the canvas and each item get Width 350 and Height 200,
        // so they all share one box.
        element.Width = size.Width;
        element.Height = size.Height;
    }
}
