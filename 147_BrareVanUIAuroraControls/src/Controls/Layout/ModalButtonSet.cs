using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

public enum ModalButtonSetLayout
{
    One,
    Two
}

/// <summary>
/// The buttons at the foot of a Modal: Button1 always, Button2 with the Two layout. Each closes the
/// modal, Button1 with DialogResult false and Button2 with true.
/// </summary>
public class ModalButtonSet : StackPanel
{
    public static readonly DependencyProperty Button1TextProperty = DependencyProperty.Register(nameof(Button1Text), typeof(string), typeof(ModalButtonSet),
        new PropertyMetadata(null, (d, e) => ((ModalButtonSet)d)._button1.Content = e.NewValue));
    public static readonly DependencyProperty Button2TextProperty = DependencyProperty.Register(nameof(Button2Text), typeof(string), typeof(ModalButtonSet),
        new PropertyMetadata(null, (d, e) => ((ModalButtonSet)d)._button2.Content = e.NewValue));
    public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(nameof(Layout), typeof(ModalButtonSetLayout), typeof(ModalButtonSet),
        new PropertyMetadata(ModalButtonSetLayout.One, (d, e) => ((ModalButtonSet)d)._button2.Visibility = (ModalButtonSetLayout)e.NewValue == ModalButtonSetLayout.Two ? Visibility.Visible : Visibility.Collapsed));

    private readonly Buttons.Button _button1 = new() { Appearance = Appearance.Outline };
    private readonly Buttons.Button _button2 = new() { Variant = Variant.Accent, Appearance = Appearance.Fill, Visibility = Visibility.Collapsed };

    public ModalButtonSet()
    {
        Orientation = Orientation.Horizontal;
        HorizontalAlignment = HorizontalAlignment.Right;
        _button1.Click += (_, _) => Close(false);
        _button2.Click += (_, _) => Close(true);
        Children.Add(_button1);
        Children.Add(_button2);
    }

    public string? Button1Text
    {
        get => (string?)GetValue(Button1TextProperty);
        set => SetValue(Button1TextProperty, value);
    }

    public string? Button2Text
    {
        get => (string?)GetValue(Button2TextProperty);
        set => SetValue(Button2TextProperty, value);
    }

    public ModalButtonSetLayout Layout
    {
        get => (ModalButtonSetLayout)GetValue(LayoutProperty);
        set => SetValue(LayoutProperty, value);
    }

    private void Close(bool result)
    {
        if (System.Windows.Window.GetWindow(this) is { } window)
        {
            window.DialogResult = result;
            window.Close();
        }
    }
}
