/*
 * Control holding two strings, FirstText and SecondText, registered as dependency properties that
 * default to empty strings; displaying them is left to its template. It is kept out of keyboard
 * focus and tab order. Its automation peer presents it as one text element with no children, named
 * by an explicit automation name or else by both strings joined with a space.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.LorbeRel.Monitor.Views.Controls;

public class RotatingTextBlock : Control
{
    public static readonly DependencyProperty FirstTextProperty;
    public static readonly DependencyProperty SecondTextProperty;

    static RotatingTextBlock()
    {
        FirstTextProperty = DependencyProperty.Register(
            nameof(FirstText),
            typeof(string),
            typeof(RotatingTextBlock),
            new PropertyMetadata(string.Empty));

        SecondTextProperty = DependencyProperty.Register(
            nameof(SecondText),
            typeof(string),
            typeof(RotatingTextBlock),
            new PropertyMetadata(string.Empty));

        // The metadata override applies to this type only, so other controls keep their own focus
        // and tab-stop behaviour.
        FocusableProperty.OverrideMetadata(typeof(RotatingTextBlock), new FrameworkPropertyMetadata(false));
        IsTabStopProperty.OverrideMetadata(typeof(RotatingTextBlock), new FrameworkPropertyMetadata(false));
    }

    public string FirstText
    {
        get => (string)GetValue(FirstTextProperty);
        set => SetValue(FirstTextProperty, value);
    }

    public string SecondText
    {
        get => (string)GetValue(SecondTextProperty);
        set => SetValue(SecondTextProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer() => new RotatingTextBlockAutomationPeer(this);

    private sealed class RotatingTextBlockAutomationPeer : GenericAutomationPeer
    {
        public RotatingTextBlockAutomationPeer(RotatingTextBlock owner)
            : base(owner)
        {
        }

        private RotatingTextBlock RotatingOwner => (RotatingTextBlock)Owner;

        /// <summary>
        /// Null children keep the template's parts from appearing as separate automation elements;
        /// the text reaches assistive tools only through the name.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore() => null;

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Text;

        protected override string GetClassNameCore() => nameof(RotatingTextBlock);

        protected override string GetNameCore()
        {
            var value = System.Windows.Automation.AutomationProperties.GetName(Owner);
            // An explicit automation name wins; otherwise both texts are joined, e.g. "Scanning"
            // and "assets" give "Scanning assets", and two empty texts give a single space.
            return !string.IsNullOrEmpty(value)
                ? value
                : $"{RotatingOwner.FirstText} {RotatingOwner.SecondText}";
        }
    }
}
