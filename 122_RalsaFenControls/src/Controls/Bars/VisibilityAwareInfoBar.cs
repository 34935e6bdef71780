using System.Windows;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Bars;

/// <summary>
/// Represents Infor-Bar control with added functionality to<para />
/// not get narrated by screen readers if not visible
/// </summary>
public class VisibilityAwareInfoBar : InfoBar
{
    /// <summary>
    /// Gives this subclass its own default style rather than reusing InfoBar's.
    /// </summary>
    static VisibilityAwareInfoBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(VisibilityAwareInfoBar), new FrameworkPropertyMetadata(typeof(VisibilityAwareInfoBar)));    
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // This peer is what keeps the bar from being narrated while it is not visible.
        return new VisibilityAwareGenericAutomationPeer(this);
    }
}
