/*
 * Two-column variant of the rich content control, with the same flow and a square default canvas.
 * It holds a title, template content and a list of UI elements shown on the template's
 * PART_Canvas. When the template is applied, the canvas is found, filled with the CanvasContent
 * elements and sized, together with each framework element in the list, to CanvasContentSize, 250
 * by 250 unless set. An empty list collapses the canvas. No property has a change callback, so the
 * canvas is filled only in OnApplyTemplate.
 */
#nullable disable
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RalsaFen.Controls.MVVM;

namespace RalsaFen.Controls.Templates.RichTwoColumnedContentTemplate;
/// <summary>
/// Child XAML of the element becomes TemplateContent instead of UserControl's Content.
/// </summary>
[ContentProperty("TemplateContent")]
public sealed class RichTwoColumnedContentTemplate : UserControl
{
    public static readonly DependencyProperty TitleProperty;
    public static readonly DependencyProperty CanvasContentProperty;
    public static readonly DependencyProperty TemplateContentProperty;
    public static readonly DependencyProperty CanvasContentSizeProperty;
    private const string CanvasName = "PART_Canvas";
    private static readonly Size DefaultCanvasSize = new Size(250.0, 250.0);
    private Canvas _canvas;

    static RichTwoColumnedContentTemplate()
    {
        TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(RichTwoColumnedContentTemplate), new PropertyMetadata(null));
        CanvasContentProperty = DependencyProperty.Register("CanvasContent", typeof(IList), typeof(RichTwoColumnedContentTemplate), new PropertyMetadata(null));
        TemplateContentProperty = DependencyProperty.Register("TemplateContent", typeof(object), typeof(RichTwoColumnedContentTemplate), new PropertyMetadata(null));
        CanvasContentSizeProperty = DependencyProperty.Register("CanvasContentSize", typeof(Size), typeof(RichTwoColumnedContentTemplate), new PropertyMetadata(DefaultCanvasSize));
        // Points default style lookup at this type, so the theme's style for it is used rather
        // than UserControl's.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RichTwoColumnedContentTemplate), new FrameworkPropertyMetadata(typeof(RichTwoColumnedContentTemplate)));
    }

    public RichTwoColumnedContentTemplate()
    {
        // A fresh list per instance; a list as the registered default value would be shared across
        // all instances.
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
        // Null when the template lacks a part of that name or it is not a Canvas, in which case
        // UpdateImageSize returns at once.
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
        // Cleared first so the canvas holds exactly the current CanvasContent.
        _canvas.Children.Clear();
        if (CanvasContent != null && CanvasContent.Count > 0)
        {
            // Because of the as cast, a CanvasContent that is not an IList<UIElement> arrives as
            // null; the default List<UIElement> fits.
            _canvas.Children.AddRange(CanvasContent as IList<UIElement>);
            // OfType skips items that are not FrameworkElement, since only those expose Width and
            // Height.
            ConsolidateCanvasSize(CanvasContent.OfType<FrameworkElement>(), CanvasContentSize);
            _canvas.Visibility = Visibility.Visible;
            return;
        }
        _canvas.Visibility = Visibility.Collapsed;
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
        // The canvas is sized first, then each item gets the same size.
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
        // Example: with the default size, the canvas and each item become 250 wide and 250 high.
        element.Width = size.Width;
        element.Height = size.Height;
    }
}
