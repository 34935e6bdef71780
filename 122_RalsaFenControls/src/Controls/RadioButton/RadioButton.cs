/*
 * Radio button that lets its style place the selector vertically, reports its group position
 * through the custom automation peer, and checks itself when Space is pressed.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using RalsaFen.Controls.Controls.RadioButton.Accessibility;

namespace RalsaFen.Controls.Controls.RadioButton
{
    public sealed class RadioButton : System.Windows.Controls.RadioButton
    {
        /// <summary>
        /// Defaults to Top; AffectsArrange makes any change trigger a new arrange pass.
        /// </summary>
        public static readonly DependencyProperty SelectorVerticalAlignmentProperty = DependencyProperty.Register(
            nameof(SelectorVerticalAlignment),
            typeof(VerticalAlignment),
            typeof(RadioButton),
            new FrameworkPropertyMetadata(VerticalAlignment.Top, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Points the default style key at this type, so its own theme style applies instead of the
        /// base radio button's.
        /// </summary>
        static RadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RadioButton), 
                new FrameworkPropertyMetadata(typeof(RadioButton)));
        }

        public VerticalAlignment SelectorVerticalAlignment
        {
            get => (VerticalAlignment)GetValue(SelectorVerticalAlignmentProperty);
            set => SetValue(SelectorVerticalAlignmentProperty, value);
        }
        
        /// <summary>
        /// The custom peer counts buttons with the same GroupName in the enclosing Panel to report
        /// position and set size.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomRadioButtonAutomationPeer(this);
        }
        /// <summary>
        /// Space clicks straight through OnClick on key down, once per key press; auto-repeat is
        /// ignored. No other key is acted on in this override.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // base.OnKeyDown is never called, so the base class's key handling does not run for
            // any key routed here.
            if (e.Key == Key.Space && !e.IsRepeat)
            {
                // force checking
                OnClick();
            }
        }
    }
}
