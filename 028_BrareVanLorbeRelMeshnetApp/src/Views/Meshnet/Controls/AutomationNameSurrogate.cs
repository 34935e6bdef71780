/*
 * Wraps content in a decorator whose automation peer reports no children, so UI Automation sees
 * only the decorator, as a Text element. The name comes from TranslationString: on each change the
 * callback looks the key up through the localization GetValue extension and writes the result to
 * AutomationProperties.Name, or an empty string when the key is null.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

/// <summary>
/// Surrogate control that absorbs the accessibility name of an origin control.
/// </summary>
/// <example>
/// <code>
/// &lt;TextBox AutomationProperties.Name="{Binding Content, ElementName=label}"/&gt;
/// &lt;v:AutomationNameSurrogate&gt;
///   &lt;Label AutomationProperties.Name="email"/&gt;
/// &lt;/v:AutomationNameSurrogate&gt;
/// </code>
/// </example>
internal class AutomationNameSurrogate : Decorator
{
    /// <summary>A translation key whose text becomes the automation name.</summary>
    public static readonly DependencyProperty TranslationStringProperty = DependencyProperty.Register(
        nameof(TranslationString), typeof(string), typeof(AutomationNameSurrogate),
        new PropertyMetadata(null, (d, e) => AutomationProperties.SetName(d, (e.NewValue as string)?.GetValue() ?? string.Empty)));

    public string? TranslationString
    {
        get => (string?)GetValue(TranslationStringProperty);
        set => SetValue(TranslationStringProperty, value);
    }

    /// <summary>
    /// Replaces the default decorator peer, so the wrapped child and its own automation name stay
    /// out of the tree.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() =>
        new AutomationNameSurrogatePeer(this);

    private sealed class AutomationNameSurrogatePeer : FrameworkElementAutomationPeer
    {
        private bool HasName =>
            !string.IsNullOrEmpty(AutomationProperties.GetName(Owner));

        public AutomationNameSurrogatePeer(AutomationNameSurrogate owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Returning null leaves the peer with no children, which hides everything inside the
        /// decorator from UI Automation.
        /// </summary>
        protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore() =>
            null;

        protected override AutomationControlType GetAutomationControlTypeCore() =>
            AutomationControlType.Text;

        protected override string GetLocalizedControlTypeCore() =>
            string.Empty;

        protected override string GetClassNameCore() =>
            nameof(AutomationNameSurrogate);

        /// <summary>
        /// With an empty name the element drops out of both the control and content views; for
        /// example, a null TranslationString gives Name "" and so false here.
        /// </summary>
        protected override bool IsControlElementCore() =>
            HasName;

        protected override bool IsContentElementCore() =>
            HasName;
    }
}
