/*
 * A toggle button that carries an optional suggestion string, exposes a public key handler that
 * simulates a click, and supplies its own automation peer.
 */
using System.Windows;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Lists.Accessibility;

namespace RalsaFen.Controls.Controls.Lists;

public sealed class ComboBoxToggle : System.Windows.Controls.Primitives.ToggleButton
{
    public static readonly DependencyProperty SuggestionProperty = DependencyProperty.Register(
        nameof(Suggestion), typeof(string), typeof(ComboBoxToggle), new PropertyMetadata(null));

    public string Suggestion
    {
        get => (string)GetValue(SuggestionProperty);
        set => SetValue(SuggestionProperty, value);
    }

    /// <summary>
    /// Calls OnClick for whatever key arrives, with no check of the key or of e.Handled. It is not
    /// an override, so it only runs where it is attached to a KeyDown event.
    /// </summary>
    public void OnKeyDown(object sender, KeyEventArgs e)
    {
        OnClick();
    }

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
        return new ComboBoxToggleAutomationPeer(this);
    }
}
