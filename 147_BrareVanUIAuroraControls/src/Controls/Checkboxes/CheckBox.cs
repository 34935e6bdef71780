/*
 * A check box fixed to two states. It adds an error flag for its style to read, and each physical
 * press of Enter or Space counts as one click.
 */
using System.Windows;
using System.Windows.Input;

namespace BrareVan.UI.Aurora.Controls.Controls.Checkboxes;

public sealed class CheckBox : System.Windows.Controls.CheckBox
{
    /// <summary>
    /// Defaults to false and has no change callback, so it only carries a value for templates or
    /// triggers.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty =
        DependencyProperty.Register(nameof(HasError),
                                    typeof(bool),
                                    typeof(CheckBox),
                                    new PropertyMetadata(false));

    static CheckBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox),
                                                 new FrameworkPropertyMetadata(typeof(CheckBox)));
    }

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public CheckBox()
    {
        // restricting forcefully to only 2 states
        IsThreeState = false;
    }

    /// <summary>
    /// Auto-repeat events from a held Enter or Space key are marked handled without clicking again.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key is Key.Enter or Key.Space)
        {
            if (!e.IsRepeat)
            {
                OnClick();
            }

            e.Handled = true;
        }
    }
}
