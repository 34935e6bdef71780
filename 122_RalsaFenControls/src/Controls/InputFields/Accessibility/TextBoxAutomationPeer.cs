/*
 * Builds the screen-reader help text for the input text box and uses a custom localized control
 * type name when one is set, with the base name as the fallback. While the box shows an error, the
 * error message is put in front of the normal help text.
 */
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.InputFields.Accessibility
{
    public class TextBoxAutomationPeer : System.Windows.Automation.Peers.TextBoxAutomationPeer
    {
        public TextBoxAutomationPeer(TextBox owner)
            : base(owner)
        {
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
        }

        /// <inheritdoc />
        protected override string GetHelpTextCore()
        {
            if (Owner is TextBox textBox)
            {
                // The error is included only when IsError and ShowMessageIfError are both true.
                // For example, with the default ErrorMessage "Unknown error" and a base help text
                // of "Email", the result is "Unknown error, Email".
                return textBox.IsError && textBox.ShowMessageIfError
                    ? $"{textBox.ErrorMessage}, {base.GetHelpTextCore()}"
                    : base.GetHelpTextCore();
            }

            return base.GetHelpTextCore();
        }
    }
}
