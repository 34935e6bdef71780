/*
 * Subclasses the WPF image and gives it an automation peer that counts it as a control element
 * while visible.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Image.
/// </summary>
public class Image : System.Windows.Controls.Image
{
    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer() => new ImagePeer(this);

    private class ImagePeer : ImageAutomationPeer
    {
        public ImagePeer(Image owner)
            : base(owner)
        {
        }
        protected override bool IsControlElementCore()
        {
            // Hidden or collapsed images fall back to the base peer's rule.
            if (Owner.Visibility == Visibility.Visible)
            {
                return true;
            }

            return base.IsControlElementCore();
        }
    }
}
