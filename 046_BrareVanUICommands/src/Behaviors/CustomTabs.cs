using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.UI.Commands.Behaviors;

/// <summary>List box used by the device lists.</summary>
public class CustomListBox : ListBox
{
}

/// <summary>
/// Tab control whose selected tab follows SelectedTabIndex; the header and bottom-line offsets are
/// layout values its style places the headers and the selection line with.
/// </summary>
public class CustomTabControl : TabControl
{
    public static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register(nameof(SelectedTabIndex), typeof(int), typeof(CustomTabControl),
        new PropertyMetadata(0, (d, e) => ((CustomTabControl)d).SelectedIndex = (int)e.NewValue));
    public static readonly DependencyProperty TransitionOffsetProperty = DependencyProperty.Register(nameof(TransitionOffset), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty LeftOffsetProperty = DependencyProperty.Register(nameof(LeftOffset), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty RightOffsetProperty = DependencyProperty.Register(nameof(RightOffset), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty HeaderOffsetXProperty = DependencyProperty.Register(nameof(HeaderOffsetX), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty HeaderOffsetYProperty = DependencyProperty.Register(nameof(HeaderOffsetY), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty BottomLineOffsetXProperty = DependencyProperty.Register(nameof(BottomLineOffsetX), typeof(double), typeof(CustomTabControl));
    public static readonly DependencyProperty BottomLineOffsetYProperty = DependencyProperty.Register(nameof(BottomLineOffsetY), typeof(double), typeof(CustomTabControl));

    public int SelectedTabIndex { get => (int)GetValue(SelectedTabIndexProperty); set => SetValue(SelectedTabIndexProperty, value); }
    public double TransitionOffset { get => (double)GetValue(TransitionOffsetProperty); set => SetValue(TransitionOffsetProperty, value); }
    public double LeftOffset { get => (double)GetValue(LeftOffsetProperty); set => SetValue(LeftOffsetProperty, value); }
    public double RightOffset { get => (double)GetValue(RightOffsetProperty); set => SetValue(RightOffsetProperty, value); }
    public double HeaderOffsetX { get => (double)GetValue(HeaderOffsetXProperty); set => SetValue(HeaderOffsetXProperty, value); }
    public double HeaderOffsetY { get => (double)GetValue(HeaderOffsetYProperty); set => SetValue(HeaderOffsetYProperty, value); }
    public double BottomLineOffsetX { get => (double)GetValue(BottomLineOffsetXProperty); set => SetValue(BottomLineOffsetXProperty, value); }
    public double BottomLineOffsetY { get => (double)GetValue(BottomLineOffsetYProperty); set => SetValue(BottomLineOffsetYProperty, value); }
}

/// <summary>Tab whose header and content are set as TabHeaderContent and TabContent.</summary>
public class CustomTabItem : TabItem
{
    public static readonly DependencyProperty TabHeaderContentProperty = DependencyProperty.Register(nameof(TabHeaderContent), typeof(object), typeof(CustomTabItem),
        new PropertyMetadata(null, (d, e) => ((CustomTabItem)d).Header = e.NewValue));
    public static readonly DependencyProperty TabContentProperty = DependencyProperty.Register(nameof(TabContent), typeof(object), typeof(CustomTabItem),
        new PropertyMetadata(null, (d, e) => ((CustomTabItem)d).Content = e.NewValue));

    public object? TabHeaderContent { get => GetValue(TabHeaderContentProperty); set => SetValue(TabHeaderContentProperty, value); }
    public object? TabContent { get => GetValue(TabContentProperty); set => SetValue(TabContentProperty, value); }
}

/// <summary>
/// Attached Line0 on a tab control: the geometry of the line drawn under the selected tab. It
/// slides under the newly selected tab by TransitionOffset per index step.
/// </summary>
public static class HorizontalLineAnimationBehavior
{
    public static readonly DependencyProperty Line0Property = DependencyProperty.RegisterAttached(
        "Line0", typeof(Geometry), typeof(HorizontalLineAnimationBehavior), new PropertyMetadata(null, OnLine0Changed));

    public static Geometry? GetLine0(DependencyObject element) => (Geometry?)element.GetValue(Line0Property);

    public static void SetLine0(DependencyObject element, Geometry? value) => element.SetValue(Line0Property, value);

    private static void OnLine0Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CustomTabControl tabControl && e.NewValue is Geometry { Transform: not TranslateTransform } line)
        {
            var transform = new TranslateTransform();
            line = line.Clone();
            line.Transform = transform;
            tabControl.SelectionChanged += (_, _) => transform.X = tabControl.BottomLineOffsetX + tabControl.SelectedIndex * tabControl.TransitionOffset;
            tabControl.SetValue(Line0Property, line);
        }
    }
}
