/*
 * A content control whose default style is keyed by its own type and whose UI automation peer is
 * the library's GenericAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

public class AppIconWrapper : ContentControl
{
    static AppIconWrapper() => DefaultStyleKeyProperty.OverrideMetadata(typeof(AppIconWrapper), new FrameworkPropertyMetadata(typeof(AppIconWrapper)));

    protected override AutomationPeer OnCreateAutomationPeer() => new GenericAutomationPeer(this);
}
