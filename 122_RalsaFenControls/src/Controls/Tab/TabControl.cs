/*
 * Extends the WPF tab control with a header template property and a header template selector
 * property, and swaps in an automation peer that also exposes extra child peers.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Tab.Accessibility;

namespace RalsaFen.Controls.Controls.Tab;

public class TabControl : System.Windows.Controls.TabControl
{
    /// <summary>
    /// Both dependency property fields are private, so only this class can refer to the property
    /// identifiers; other code goes through the CLR properties below.
    /// </summary>
    private static readonly DependencyProperty ItemHeaderTemplateProperty 
        = DependencyProperty.Register(nameof(ItemHeaderTemplate), typeof(DataTemplate), typeof(TabControl));

    private static readonly DependencyProperty ItemHeaderTemplateSelectorProperty 
        = DependencyProperty.Register(nameof(ItemHeaderTemplateSelector), typeof(DataTemplateSelector), typeof(TabControl));

    static TabControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControl), new FrameworkPropertyMetadata(null));
    }

    /// <summary>
    /// Returns the peer from Tab.Accessibility, which appends more child peers after those of the
    /// base tab control peer.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.TabControlAutomationPeer(this);
    }

    public DataTemplate ItemHeaderTemplate
    {
        get => (DataTemplate)GetValue(ItemHeaderTemplateProperty);
        set => SetValue(ItemHeaderTemplateProperty, value);
    }

    public DataTemplateSelector? ItemHeaderTemplateSelector
    {
        get => (DataTemplateSelector?)GetValue(ItemHeaderTemplateSelectorProperty);
        set => SetValue(ItemHeaderTemplateSelectorProperty, value);
    }
}
