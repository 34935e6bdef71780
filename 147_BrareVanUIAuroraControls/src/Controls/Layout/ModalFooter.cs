namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Footer for a dialog. It holds primary and secondary button slots and an extra content slot, and
/// the template decides how they are arranged.
/// </summary>
public class ModalFooter : Control
{
    // Identifies the PrimaryButton dependency property.
    // Defines a dependency property to get/set the primary button of the footer.
    public static readonly DependencyProperty PrimaryButtonProperty = DependencyProperty.Register(
        nameof(PrimaryButton),
        typeof(Button),
        typeof(ModalFooter),
        new PropertyMetadata(null));

    // Identifies the SecondaryButton dependency property.
    // Defines a dependency property to get/set the secondary button of the footer.
    public static readonly DependencyProperty SecondaryButtonProperty = DependencyProperty.Register(
        nameof(SecondaryButton),
        typeof(Button),
        typeof(ModalFooter),
        new PropertyMetadata(null));

    // Identifies the Slot dependency property.
    // Defines a dependency property to get/set the slot content of the footer.
    public static readonly DependencyProperty SlotProperty = DependencyProperty.Register(
        nameof(Slot),
        typeof(object),
        typeof(ModalFooter),
        new PropertyMetadata(null));

    public ModalFooter()
    {
        DefaultStyleKey = typeof(ModalFooter);
    }

    /// <summary>
    /// Gets or sets the primary button of the footer.
    /// </summary>
    public Button? PrimaryButton
    {
        get => (Button?)GetValue(PrimaryButtonProperty);
        set => SetValue(PrimaryButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the secondary button of the footer.
    /// </summary>
    public Button? SecondaryButton
    {
        get => (Button?)GetValue(SecondaryButtonProperty);
        set => SetValue(SecondaryButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the content of the footer.
    /// </summary>
    public object? Slot
    {
        get => GetValue(SlotProperty);
        set => SetValue(SlotProperty, value);
    }
}
