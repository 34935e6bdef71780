/*
 * A Decorator that shows up in UI Automation as a control and content element, with its control
 * type set by a dependency property. It raises LiveRegionChanged when it loads and each time it
 * becomes visible while loaded. Its peer listens to Loaded and Unloaded through weak
 * subscriptions. It listens to IsVisibleChanged only between Loaded and Unloaded, or from
 * construction if the owner is already loaded.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Automation;

public class UiaContainer : Decorator
{
    /// <summary>
    /// Defaults to Custom and is read again on each GetAutomationControlTypeCore call, so a change
    /// applies to the next query from an automation client.
    /// </summary>
    public static readonly DependencyProperty AutomationControlTypeProperty =
        DependencyProperty.Register(nameof(AutomationControlType), typeof(AutomationControlType), typeof(UiaContainer),
            new PropertyMetadata(AutomationControlType.Custom));

    public AutomationControlType AutomationControlType
    {
        get => (AutomationControlType)GetValue(AutomationControlTypeProperty);
        set => SetValue(AutomationControlTypeProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
        => new UiaContainerPeer(this);

    private sealed class UiaContainerPeer : GenericAutomationPeer
    {
        /// <summary>
        /// Typed reference to the owner, needed to read AutomationControlType and to subscribe to
        /// its events.
        /// </summary>
        private readonly UiaContainer _owner;

        public UiaContainerPeer(UiaContainer owner) : base(owner)
        {
            _owner = owner;
            // The weak event manager keeps these Loaded and Unloaded subscriptions from holding
            // the peer alive through the owner.
            WeakEventManager<UiaContainer, RoutedEventArgs>.AddHandler(_owner, nameof(_owner.Loaded), LoadedHandler);
            WeakEventManager<UiaContainer, RoutedEventArgs>.AddHandler(_owner, nameof(_owner.Unloaded), UnLoadedHandler);
            // A peer created after Loaded has fired would miss that event, so visibility tracking
            // starts here instead.
            if (_owner.IsLoaded)
            {
                _owner.IsVisibleChanged += OwnerOnIsVisibleChanged;
            }
        }

        private void UnLoadedHandler(object? sender, RoutedEventArgs e)
        {
            _owner.IsVisibleChanged -= OwnerOnIsVisibleChanged;
        }

        private void LoadedHandler(object? sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription, whether the
            // constructor already subscribed or Loaded fires again after a reload.
            _owner.IsVisibleChanged -= OwnerOnIsVisibleChanged;
            _owner.IsVisibleChanged += OwnerOnIsVisibleChanged;
            RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }

        private void OwnerOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible announces the region; hiding raises nothing.
            if (e.NewValue is not true)
            {
                return;
            }

            RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }

        protected override bool IsControlElementCore() => true;

        protected override bool IsContentElementCore() => true;

        protected override AutomationControlType GetAutomationControlTypeCore() => _owner.AutomationControlType;
    }
}
