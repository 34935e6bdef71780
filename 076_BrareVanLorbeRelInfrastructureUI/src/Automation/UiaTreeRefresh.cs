/*
 * An attached property that, once set to true on an ItemsControl, rebuilds that control's
 * automation peer tree after its item collection is reset. Each Reset restarts a 500 ms dispatcher
 * timer, so a burst of resets produces one refresh 500 ms after the last one. On the tick, the
 * timer stops, every peer in the subtree clears its cached children and is invalidated, and a
 * layout pass is forced.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;
public static class UiaTreeRefresh
{
    private static readonly TimeSpan _refreshDebounceInterval = TimeSpan.FromMilliseconds(500);

    public static readonly DependencyProperty RefreshOnResetProperty =
        DependencyProperty.RegisterAttached(
            "RefreshOnReset",
            typeof(bool),
            typeof(UiaTreeRefresh),
            new PropertyMetadata(false, OnRefreshOnResetChanged));

    public static bool GetRefreshOnReset(ItemsControl element) =>
        (bool)element.GetValue(RefreshOnResetProperty);

    public static void SetRefreshOnReset(ItemsControl element, bool value) =>
        element.SetValue(RefreshOnResetProperty, value);

    private static void OnRefreshOnResetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true on an ItemsControl wires anything; a later change to false does
        // not detach handlers added by an earlier true.
        if (d is not ItemsControl itemsControl || e.NewValue is not true)
        {
            return;
        }

        // Each enabled control gets its own timer, captured by both lambdas; ContextIdle lets the
        // tick wait for higher-priority dispatcher work such as input and rendering.
        var debounceTimer = new DispatcherTimer(
            DispatcherPriority.ContextIdle,
            itemsControl.Dispatcher)
        {
            Interval = _refreshDebounceInterval,
        };
        debounceTimer.Tick += (_, _) =>
        {
            // Stopping here makes the tick fire once per burst instead of repeating every 500 ms.
            debounceTimer.Stop();
            RefreshPeerSubtree(itemsControl);
        };

        ((INotifyCollectionChanged)itemsControl.Items).CollectionChanged += (_, args) =>
        {
            // Add, Remove, Replace and Move changes are ignored; only Reset schedules a refresh.
            if (args.Action != NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            // Stop then Start restarts the full interval: resets at 0 ms and 300 ms lead to a
            // single refresh at about 800 ms.
            debounceTimer.Stop();
            debounceTimer.Start();
        };
    }

    private static void RefreshPeerSubtree(ItemsControl itemsControl)
    {
        try
        {
            // FromElement returns only a peer that already exists, so a control no automation
            // client has asked about yet is skipped.
            AutomationPeer? peer = UIElementAutomationPeer.FromElement(itemsControl);
            if (peer is null)
            {
                return;
            }

            ResetPeerSubtree(peer);
            itemsControl.UpdateLayout();
        }
        catch (NullReferenceException)
        {
            // UIA registration can briefly reset the ItemsControl while its peer tree is being rebuilt.
        }
    }

    private static void ResetPeerSubtree(AutomationPeer peer)
    {
        // The children are captured before ResetChildrenCache, so the recursion walks the peers
        // that existed before the reset.
        List<AutomationPeer>? children = peer.GetChildren();
        peer.ResetChildrenCache();
        peer.InvalidatePeer();

        // A null child list marks a leaf, which ends this branch of the recursion.
        if (children is null)
        {
            return;
        }

        foreach (AutomationPeer child in children)
        {
            ResetPeerSubtree(child);
        }
    }
}
