/*
 * A TreeView with extra layout properties (corner radius, root and child indentation) and a header
 * expand mode, exposed to UI Automation through GenericAutomationPeer. In SingleClick mode, the
 * default, double-clicks are stopped at the preview stage, and a mouse-up on a part of a
 * TreeViewItem's template toggles that item's expansion. Any other mode leaves mouse handling to
 * the base TreeView.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Lists
{
    /// <summary>
    /// Represents a control that displays hierarchical data in a tree structure.
    /// </summary>
    public sealed class TreeView : System.Windows.Controls.TreeView
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius), typeof(CornerRadius), typeof(TreeView), new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// SingleClick is the default, so a plain instance toggles nodes on mouse-up.
        /// </summary>
        public static readonly DependencyProperty HeaderExpandModeProperty = DependencyProperty.Register(
            nameof(HeaderExpandMode), typeof(HeaderExpandMode), typeof(TreeView), new PropertyMetadata(HeaderExpandMode.SingleClick));

        public static readonly DependencyProperty RootNodeIndentationProperty = DependencyProperty.Register(
            nameof(RootNodeIndentation), typeof(double), typeof(TreeView), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty ChildrenNodesIndentationProperty = DependencyProperty.Register(
            nameof(ChildrenNodesIndentation), typeof(double), typeof(TreeView), new PropertyMetadata(default(double)));

        static TreeView()
        {
            // Adds default value for TreeView
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeView), new FrameworkPropertyMetadata(default(object))); 
        }

        /// <summary>
        /// Uses the shared GenericAutomationPeer rather than the framework's TreeView peer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }

        /// <summary>
        /// Gets or sets the value indicating the indentation of children nodes.
        /// </summary>
        public double ChildrenNodesIndentation
        {
            get => (double)GetValue(ChildrenNodesIndentationProperty);
            set => SetValue(ChildrenNodesIndentationProperty, value);
        }

        /// <summary>
        /// Gets or sets the value indicating the indentation of root nodes.
        /// </summary>
        public double RootNodeIndentation
        {
            get => (double)GetValue(RootNodeIndentationProperty);
            set => SetValue(RootNodeIndentationProperty, value);
        }

        /// <summary>
        /// Gets or sets the value for the corner radius of the item.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Gets or sets the value indicating the expand mode.
        /// </summary>
        public HeaderExpandMode HeaderExpandMode
        {
            get => (HeaderExpandMode)GetValue(HeaderExpandModeProperty);
            set => SetValue(HeaderExpandModeProperty, value);
        }
        
        /// <inheritdoc />
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // In SingleClick mode a double-click is marked handled before the base sees it, and
            // expansion is then driven by the mouse-up handling below.
            if (this.HeaderExpandMode == HeaderExpandMode.SingleClick)
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseDoubleClick(e);
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // The base runs first in every mode; the toggle below applies only in SingleClick mode
            // and marks the event handled once an item has been toggled.
            base.OnMouseUp(e);
            if (this.HeaderExpandMode == HeaderExpandMode.SingleClick)
            {
                // The clicked element must come from a template. If its templated parent is a
                // TreeViewItem, for example a border in the item's own template, that item flips
                // between expanded and collapsed.
                if (e.OriginalSource is FrameworkElement frameworkElement && frameworkElement.TemplatedParent is FrameworkElement templetedParentFrameworkElement)
                {
                    if (templetedParentFrameworkElement is TreeViewItem templetedParentTreeViewItem)
                    {
                        templetedParentTreeViewItem.IsExpanded = !templetedParentTreeViewItem.IsExpanded;
                        e.Handled = true;
                        return;
                    }

                    // Otherwise one more template level is checked, covering elements inside a
                    // templated child of the item. Clicks deeper than that, or on elements not
                    // created by a template, do nothing.
                    if (templetedParentFrameworkElement.TemplatedParent is TreeViewItem grandgrandParentTreeViewItem)
                    {
                        grandgrandParentTreeViewItem.IsExpanded = !grandgrandParentTreeViewItem.IsExpanded;
                        e.Handled = true;
                        return;
                    }
                }
            }
        }
    }
}
