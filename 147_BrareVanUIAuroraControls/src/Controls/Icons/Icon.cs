using BrareVan.UI.Aurora.Controls.Controls.Icons.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// Shows the drawing "{IconType}ImageDrawing" from the icon dictionary.
/// </summary>
public class Icon : Control
{
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
        nameof(IconType), typeof(IconTypes), typeof(Icon), new PropertyMetadata(default(IconTypes), (d, _) => ((Icon)d).UpdateDrawing()));

    public static readonly DependencyProperty DrawingProperty = DependencyProperty.Register(
        nameof(Drawing), typeof(DrawingImage), typeof(Icon), new PropertyMetadata(null));

    static Icon()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Icon), new FrameworkPropertyMetadata(typeof(Icon)));
    }

    public Icon() => Loaded += (_, _) => UpdateDrawing();

    public IconTypes IconType
    {
        get => (IconTypes)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

    public DrawingImage? Drawing
    {
        get => (DrawingImage?)GetValue(DrawingProperty);
        set => SetValue(DrawingProperty, value);
    }

    private void UpdateDrawing() => Drawing = TryFindResource($"{IconType}{IconDrawingNames.ImageDrawingPostfix}") as DrawingImage;

    protected override AutomationPeer OnCreateAutomationPeer() => new IconAutomationPeer(this);
}
