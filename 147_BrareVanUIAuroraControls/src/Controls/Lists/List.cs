/*
 * Provides a ListBox whose item containers can be a chosen type from this library, and that
 * refreshes position-in-set automation data whenever container generation changes status.
 * ContainerType decides which items act as their own containers and which container is built for
 * the rest.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists;

public class List : ListBox
{
    public const string PlainListBoxItemStyleKey = "PlainContainerStyle";

    /// <summary>
    /// Null by default, which leaves both container decisions to ListBox.
    /// </summary>
    public static readonly DependencyProperty ContainerTypeProperty =
    DependencyProperty.Register(
        nameof(ContainerType),
        typeof(Type),
        typeof(List),
        new PropertyMetadata());

    static List()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(List),
            new FrameworkPropertyMetadata(typeof(List)));
    }

    public List()
    {
        // Subscribed weakly. StatusChanged fires on each generator state change, so the helper
        // runs several times for every regeneration, including after items are added or removed.
        WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(
            ItemContainerGenerator,
            nameof(ItemContainerGenerator.StatusChanged),
            OnItemContainerGeneratorStatusChanged);
    }

    public Type ContainerType
    {
        get => (Type)GetValue(ContainerTypeProperty);
        set => SetValue(ContainerTypeProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ListAutomationPeer(this);
    }

    /// <summary>
    /// With a ContainerType set, only items whose exact runtime type matches are their own
    /// containers; subclasses get wrapped. A null item is never its own container.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        if (ContainerType == null)
        {
            return base.IsItemItsOwnContainerOverride(item);
        }

        return item?.GetType() == ContainerType;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        try
        {
            // Builds ContainerType only when it is concrete and declared in List's assembly. Any
            // other type, a constructor that throws (for example when no public parameterless
            // constructor exists) or a non-DependencyObject result falls back to a plain
            // ListBoxItem. Example: typeof(ListItem) gives a new ListItem per item; typeof(Button)
            // gives a ListBoxItem.
            if (ContainerType is
                {
                    IsAbstract: false,
                    IsInterface: false,
                    Assembly: { } containerAssembly
                }
                && containerAssembly == typeof(List).Assembly)
            {
                return Activator.CreateInstance(ContainerType) as DependencyObject
                    ?? base.GetContainerForItemOverride();
            }
        }
        catch
        {
            return base.GetContainerForItemOverride();
        }

        return base.GetContainerForItemOverride();
    }

    private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
    {
        AutomationPositionInSetHelper.UpdatePositionInSetProperties(this);
    }
}
