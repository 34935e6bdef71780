using System.Windows;
using System.Windows.Input;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

/// <summary>
/// Radio button with a HasError flag that its style can react to.
/// </summary>
public class RadioButton : System.Windows.Controls.RadioButton
{
    public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(
        nameof(HasError),
        typeof(bool),
        typeof(RadioButton),
        new PropertyMetadata(false)
    );

    static RadioButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(RadioButton),
            new FrameworkPropertyMetadata(typeof(RadioButton))
        );
    }

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    /// <summary>
    /// Enter or Space acts as a click and checks the button once per key press; auto-repeat is
    /// ignored and the key is marked handled. base is not called, so inherited key handling is
    /// skipped.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Enter || e.Key == Key.Space)
        {
            if (!e.IsRepeat)
            {
                OnClick();
            }

            e.Handled = true;
        }
    }
}
