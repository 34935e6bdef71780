using BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;
using Microsoft.Xaml.Behaviors;
using RalsaFen.Controls.Collections;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors
{
    /// <summary>
    /// Implements TreeView checkboxes as a behavior off of the TreeView control.
    /// </summary>
    /// <remarks>
    /// Provides support for tri-state checkboxes.
    /// Behavior is controlled via the attached properties:
    /// - IsEnabled - supports being toggled at any time.
    /// </remarks>
    internal class TreeViewCheckBoxBehavior : Behavior<System.Windows.Controls.TreeView>
    {
        #region DependencyProperties

        /// <summary>
        /// Holds the check state of the invisible root node, which the root proxy reads and writes.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof(bool?), typeof(TreeViewCheckBoxBehavior), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Attached behavior dependency property that applies/removes behavior.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(TreeViewCheckBoxBehavior), new FrameworkPropertyMetadata(false, OnIsEnabledChanged));
        /// <summary>
        /// The default collection instance is shared by every TreeView that does not set its own
        /// descriptors.
        /// </summary>
        public static readonly DependencyProperty PropertyDescriptorsProperty = DependencyProperty.RegisterAttached("PropertyDescriptors", typeof(HierarchyPropertyDescriptors), typeof(TreeViewCheckBoxBehavior), new FrameworkPropertyMetadata(new HierarchyPropertyDescriptors()));

        #endregion

        #region Properties

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public HierarchyPropertyDescriptors PropertyDescriptors => (HierarchyPropertyDescriptors)GetValue(PropertyDescriptorsProperty);

        /// <summary>
        /// Collection of currently checked items. Use this collection to access checked items.
        /// </summary>
        public ObservableRangeCollection<object> CheckedItems {  get; } = [];

        private TreeNodeAutoSynchronizer<object>? _synchronizer;

        /// <summary>
        /// A root node of the TreeView that is attached to. This node is the one
        /// that should be changed when root children are changed.
        /// </summary>
        private NodePropertyProxy? _rootNode;

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();
            Start();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            Stop();
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (TreeViewCheckBoxBehavior)d;
            var newValue = e.NewValue;
            if (newValue is bool check && check)
            {
                instance.Start();
            }
            else
            {
                instance.Stop();
            }
        }

        /// <summary>
        /// Enables the behavior. Invoked by the behavior when applied.
        /// </summary>
        private void Start()
        {
            // Runs both from OnAttached and from IsEnabled changes, so it has to wait until the
            // behavior is attached and enabled.
            if (!(IsEnabled && AssociatedObject is not null))
            {
                return;
            }

            // The built-in descriptor lets the root proxy take part in the tree like any other
            // node, next to the descriptors supplied from XAML.
            var registry = new TreeNodeDescriptorRegistry(
                PropertyDescriptors,
                [
                    new TreeNodeDescriptor
                    {
                        TargetType = typeof(NodePropertyProxy),
                        ChildPropertyName = nameof(NodePropertyProxy.Children),
                        IsCheckedPropertyName = nameof(NodePropertyProxy.IsChecked),
                    },
                ]);

            // The root pairs this behavior's IsChecked with the TreeView's ItemsSource, so
            // replacing ItemsSource reaches the synchronizer as a Children change.
            _rootNode = new NodePropertyProxy(
                this, IsCheckedProperty,
                AssociatedObject, ItemsControl.ItemsSourceProperty);
            _rootNode.Subscribe();
            _synchronizer = new TreeNodeAutoSynchronizer<object>(_rootNode, new TreeNodeRegistry<object>(registry));
            _synchronizer.CheckedItemsChanged += OnCheckedItemsChanged;
            // Start walks and subscribes the whole tree before any Sync, so parent links already
            // exist when check states are pushed.
            _synchronizer.Start();

            // With no ItemsSource yet there is nothing to sync; a later Children change on the
            // proxy picks the items up.
            if (_rootNode.Children == null) return;
            _synchronizer.Sync(_rootNode);
        }

        /// <summary>
        /// Disables the behavior. Does nothing if not currently enabled. Invoked by the behavior when removed.
        /// </summary>
        private void Stop()
        {
            // Stop also runs when IsEnabled is false before anything started, so each step has to
            // cope with null fields.
            if (_synchronizer != null)
            {
                _synchronizer.CheckedItemsChanged -= OnCheckedItemsChanged;
            }
            _synchronizer?.Stop();
            _synchronizer = null;
            _rootNode?.Unsubscribe();
            _rootNode = null;
            CheckedItems.Clear();
        }

        private void OnCheckedItemsChanged(object[] checkedItems)
        {
            // The root proxy is itself a node and can be checked, but it is not a real item, so it
            // is kept out of the published list.
            var filtered = checkedItems.Where(x => x != _rootNode);
            CheckedItems.ReplaceRange(filtered);
        }

        #endregion
    }
}
