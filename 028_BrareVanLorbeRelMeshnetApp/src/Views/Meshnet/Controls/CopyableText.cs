/*
 * A button that copies CopyValue to the clipboard when clicked and switches its read-only
 * ToolTipText between two texts. ToolTipText follows CopyToolTip through a change callback,
 * becomes CopiedToolTip after a successful copy, and goes back to CopyToolTip when the mouse
 * leaves, so the confirmation shows until the pointer moves away. IsKeyboardFocusHighlighted is
 * set on focus gain and cleared on focus loss, letting a template show a focus cue only for
 * keyboard navigation.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

internal sealed class CopyableText : Button
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(CopyableText),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty TextStyleProperty =
        DependencyProperty.Register(
            nameof(TextStyle),
            typeof(Style),
            typeof(CopyableText),
            new PropertyMetadata(null));

    public static readonly DependencyProperty CopyValueProperty =
        DependencyProperty.Register(
            nameof(CopyValue),
            typeof(string),
            typeof(CopyableText),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty CopyToolTipProperty =
        DependencyProperty.Register(
            nameof(CopyToolTip),
            typeof(string),
            typeof(CopyableText),
            new PropertyMetadata(string.Empty, OnCopyToolTipChanged));

    public static readonly DependencyProperty CopiedToolTipProperty =
        DependencyProperty.Register(
            nameof(CopiedToolTip),
            typeof(string),
            typeof(CopyableText),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// Private key, so only this class can write ToolTipText. It starts null and stays null until
    /// CopyToolTip changes or the mouse first leaves, because the change callback does not run for
    /// the empty-string default.
    /// </summary>
    private static readonly DependencyPropertyKey _toolTipTextPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(ToolTipText),
            typeof(string),
            typeof(CopyableText),
            new PropertyMetadata(null));
    public static readonly DependencyProperty ToolTipTextProperty = _toolTipTextPropertyKey.DependencyProperty;


    /// <summary>
    /// Private key for the keyboard-focus flag, written only by the two focus overrides below.
    /// </summary>
    private static readonly DependencyPropertyKey _isKeyboardFocusHighlightedPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(IsKeyboardFocusHighlighted),
            typeof(bool),
            typeof(CopyableText),
            new PropertyMetadata(false));
    public static readonly DependencyProperty IsKeyboardFocusHighlightedProperty = _isKeyboardFocusHighlightedPropertyKey.DependencyProperty;

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string CopyValue
    {
        get => (string)GetValue(CopyValueProperty);
        set => SetValue(CopyValueProperty, value);
    }

    public string CopyToolTip
    {
        get => (string)GetValue(CopyToolTipProperty);
        set => SetValue(CopyToolTipProperty, value);
    }

    public string CopiedToolTip
    {
        get => (string)GetValue(CopiedToolTipProperty);
        set => SetValue(CopiedToolTipProperty, value);
    }

    
    public string ToolTipText => (string)GetValue(ToolTipTextProperty);


    public bool IsKeyboardFocusHighlighted => (bool)GetValue(IsKeyboardFocusHighlightedProperty);


    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnGotKeyboardFocus(e);

        // True only when the last input came from the keyboard, so focus given by a mouse click
        // leaves the flag false.
        SetValue(_isKeyboardFocusHighlightedPropertyKey, InputManager.Current.MostRecentInputDevice is KeyboardDevice);
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnLostKeyboardFocus(e);

        SetValue(_isKeyboardFocusHighlightedPropertyKey, false);
    }

    protected override void OnClick()
    {
        try
        {
            // Passing true asks the clipboard to keep the data after this application exits. If
            // the clipboard cannot be opened, the ExternalException skips the tooltip change, so
            // the user still sees CopyToolTip.
            Clipboard.SetDataObject(CopyValue, true);
            SetValue(_toolTipTextPropertyKey, CopiedToolTip);
        }
        catch (ExternalException)
        {
            // sometimes the clipboard will be tied up and couldn't be accessed
        }

        // Runs outside the try, so the Click event and any bound Command fire whether or not the
        // copy succeeded.
        base.OnClick();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
        base.OnMouseLeave(e);

        SetValue(_toolTipTextPropertyKey, CopyToolTip);
    }

    private static void OnCopyToolTipChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) =>
        dependencyObject.SetValue(_toolTipTextPropertyKey, e.NewValue);
}
