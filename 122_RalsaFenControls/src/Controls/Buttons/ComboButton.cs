/*
 * A ComboBox subclass whose template supplies a main button and a toggle that opens a drop-down
 * popup; both a main-button click and a pick from the popup raise the bubbling ItemClicked event
 * carrying the current SelectedItem. Preview mouse handlers record whether the last left release
 * fell inside the popup content, and the key preview handler records the last key;
 * OnDropDownClosed reads both flags to tell a pick from an Escape or a dismissal, then resets
 * them. OnApplyTemplate resolves the template parts, and custom popup placement is switched on
 * once both the template is applied and items are assigned, whichever happens second. A listener
 * on the item container generator stamps each generated item with its automation position and set
 * size.
 */
using RalsaFen.Controls.Controls.Buttons.Accessibility;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Helpers;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Controls.Bars;
using AutomationAutomationPeer = System.Windows.Automation.Peers.AutomationPeer;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Mouse = System.Windows.Input.Mouse;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Panel = System.Windows.Controls.Panel;

namespace RalsaFen.Controls.Controls.Buttons
{
    [ControlBarControl]
    [CardControl]
    public class ComboButton : ComboBox
    {
        /// <summary>
        /// Template part names looked up in OnApplyTemplate; a missing part makes Guard throw
        /// there.
        /// </summary>
        private const string PopupBorderName = "DropDownBorder";
        private const string ToggleButtonName = "ToggleButton";
        private const string MainButtonName = "MainButton";
        private const string ItemsPresenterName = "ItemsPresenter";
        private const string ScrollViewerName = "DropDownScrollViewer";
        /// <summary>
        /// PART_Popup is the popup part name that ComboBox's own logic expects, so the same popup
        /// is also driven by the base class.
        /// </summary>
        protected const string PopupName = "PART_Popup";

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            "Size",
            typeof(ContentSize),
            typeof(ComboButton),
            new PropertyMetadata(ContentSize.Custom));

        public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty = DependencyProperty.Register(
            "FirstElementsTopSpacingEnabled",
            typeof(bool),
            typeof(ComboButton),
            new PropertyMetadata(false));

        public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty = DependencyProperty.Register(
            "LastElementsBottomSpacingEnabled",
            typeof(bool),
            typeof(ComboButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Bubbling event raised from two places, HandleItemClicked and OnDropDownClosed, each time
        /// with ItemClickedRoutedEventArgs carrying SelectedItem as it is at that moment.
        /// </summary>
        private static readonly RoutedEvent ItemClickedEvent = EventManager.RegisterRoutedEvent(
            "ItemClicked",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ComboButton));

        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy",
            typeof(bool),
            typeof(ComboButton),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsToggleButtonEnabledProperty = DependencyProperty.Register(
            "IsToggleButtonEnabled",
            typeof(bool),
            typeof(ComboButton),
            new PropertyMetadata(true));

        /// <summary>
        /// Set on the first template application and never cleared; together with _itemsAssigned it
        /// decides when SetupDropDownPlacement may run.
        /// </summary>
        private bool _templateApplied;
        private bool _itemsAssigned;
        /// <summary>
        /// Overwritten on every preview key down and set back to Key.None whenever the drop-down
        /// closes, so only a key pressed since the last close is seen.
        /// </summary>
        private Key _lastPressedKey;
        /// <summary>
        /// Whether the last left button release fell inside the popup content, measured while the
        /// popup was open: once it has closed, its content has no window to measure from.
        /// </summary>
        private bool _releasedInsidePopup;

        /// <summary>
        /// Template parts filled in OnApplyTemplate; they are null before then, which is why the
        /// mouse and key handlers use null-conditional access.
        /// </summary>
        protected Popup DropDownPopup;
        protected FrameworkElement ItemsPresenter;
        protected ScrollViewer ScrollViewer;
        protected ComboButtonToggle ToggleButton;
        protected Border PopupBorder;
        protected StandardButton MainButton;

        static ComboButton()
        {
            // Sets the default of the style key to null for this type, whereas ContextMenuButton
            // and CopyableTextButton use their own type.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ComboButton),
                new FrameworkPropertyMetadata(null));
        }

        protected override AutomationAutomationPeer OnCreateAutomationPeer()
        {
            return new ComboBoxAutomationPeer(this);
        }

        public ComboButton()
        {
            // A weak subscription, so the generator's event does not keep a strong reference to
            // this control through the handler.
            WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(
                ItemContainerGenerator,
                "StatusChanged",
                OnItemContainerGeneratorStatusChanged);
        }

        /// <summary>
        /// Event raised when an item of the ComboButton is clicked
        /// </summary>
        public event RoutedEventHandler ItemClicked
        {
            add
            {
                AddHandler(ItemClickedEvent, value);
            }
            remove
            {
                RemoveHandler(ItemClickedEvent, value);
            }
        }

        public bool FirstElementsTopSpacingEnabled
        {
            get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
            set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
        }

        public bool LastElementsBottomSpacingEnabled
        {
            get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
            set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
        }

        public ContentSize Size
        {
            get => (ContentSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public bool IsToggleButtonEnabled
        {
            get => (bool)GetValue(IsToggleButtonEnabledProperty);
            set => SetValue(IsToggleButtonEnabledProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // The base call runs first so the ComboBox logic sees its own parts before this class
            // looks up its parts.
            base.OnApplyTemplate();
            _templateApplied = true;

            ToggleButton = Template.FindName(ToggleButtonName, this) as ComboButtonToggle;
            ScrollViewer = Template.FindName(ScrollViewerName, this) as ScrollViewer;
            DropDownPopup = Template.FindName(PopupName, this) as Popup;
            ItemsPresenter = Template.FindName(ItemsPresenterName, this) as FrameworkElement;
            PopupBorder = Template.FindName(PopupBorderName, this) as Border;
            MainButton = Template.FindName(MainButtonName, this) as StandardButton;

            Guard.ThrowIfComponentNull(ToggleButton, ToggleButtonName);
            Guard.ThrowIfComponentNull(MainButton, MainButtonName);
            Guard.ThrowIfComponentNull(ScrollViewer, ScrollViewerName);
            Guard.ThrowIfComponentNull(DropDownPopup, PopupName);
            Guard.ThrowIfComponentNull(ItemsPresenter, ItemsPresenterName);
            Guard.ThrowIfComponentNull(PopupBorder, PopupBorderName);

            // Removing before adding keeps exactly one Click subscription when the same button
            // instance survives a repeated template application.
            MainButton.Click -= MainButtonOnClick;
            MainButton.Click += MainButtonOnClick;

            // Only used once Placement is Custom, which SetupDropDownPlacement sets.
            DropDownPopup.CustomPopupPlacementCallback = PlacePopup;

            // Covers items assigned before the template existed; OnItemsChanged covers the
            // opposite order.
            if (_itemsAssigned)
            {
                SetupDropDownPlacement();
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            _itemsAssigned = true;

            // Builds the visual tree if it is not built yet; that can run OnApplyTemplate and set
            // _templateApplied before the check below.
            ApplyTemplate();

            if (_templateApplied)
            {
                SetupDropDownPlacement();
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A press outside closes the popup before any release, so an earlier release is forgotten.
            _releasedInsidePopup = false;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            var popupContent = DropDownPopup?.Child;
            // The position is taken relative to the popup content; for content rendered at
            // 200×150, a release at (210, 40) gives false, and a release at (50, 150) gives true
            // because the bounds are inclusive.
            _releasedInsidePopup = popupContent != null && IsPointInsidePopupContentBoundaries(e.GetPosition(popupContent), popupContent);
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key is recorded before any early return, including Escape, which
            // OnDropDownClosed then treats as a cancel.
            _lastPressedKey = e.Key;

            if (!IsDropDownOpen && e.Key == Key.Enter)
            {
                // Enter on a closed drop-down is forwarded to the toggle, which performs a click;
                // the key is marked handled, but base still runs below.
                ToggleButton?.OnKeyDown(this, e);
                e.Handled = true;
            }

            // Returning here skips the base preview handling for Escape while open; the key is
            // already stored for OnDropDownClosed.
            if (IsDropDownOpen && e.Key == Key.Escape)
            {
                return;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Becomes the y of the first custom placement; with a top border of 1 it returns -1.
        /// </summary>
        protected virtual double GetVerticalOffset()
        {
            return -BorderThickness.Top;
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            // After an Escape close, only the key is reset before the early return;
            // _releasedInsidePopup is cleared by the next left press.
            if (_lastPressedKey == Key.Escape)
            {
                _lastPressedKey = Key.None;
                return;
            }

            // A close counts as a pick when the button was released inside the popup content bounds
            // or Enter closed it; a click elsewhere raises nothing.
            if (_releasedInsidePopup || _lastPressedKey == Key.Enter)
            {
                RaiseEvent(new ItemClickedRoutedEventArgs(ItemClickedEvent, SelectedItem));
            }

            _releasedInsidePopup = false;
            _lastPressedKey = Key.None;
        }

        /// <summary>
        /// Runs on every generator status change but acts only once containers exist; positions are
        /// 1-based, so three items get positions 1, 2 and 3, each with a set size of 3.
        /// </summary>
        private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    // Indices without a ComboBoxItem container, such as those ContainerFromIndex
                    // returns null for, are skipped.
                    if (ItemContainerGenerator.ContainerFromIndex(i) is ComboBoxItem itemContainer)
                    {
                        AutomationProperties.SetPositionInSet(
                            itemContainer,
                            i + 1);
                        AutomationProperties.SetSizeOfSet(itemContainer, Items.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Main-button path: it reports the current selection without the popup ever opening.
        /// </summary>
        private void HandleItemClicked()
        {
            RaiseEvent(new ItemClickedRoutedEventArgs(ItemClickedEvent, SelectedItem));
        }

        /// <summary>
        /// The point is relative to the popup content. With null content the upper-bound
        /// comparisons are false, so the result is false.
        /// </summary>
        private bool IsPointInsidePopupContentBoundaries(Point popupRelativePoint, UIElement popupContent)
        {
            return popupRelativePoint.X is >= 0
                && popupRelativePoint.Y is >= 0
                && popupRelativePoint.X <= popupContent?.RenderSize.Width
                && popupRelativePoint.Y <= popupContent?.RenderSize.Height;
        }

        private CustomPopupPlacement[] PlacePopup(
            Size popupSize,
            Size targetSize,
            Point offset)
        {
            // The popup border's left margin is scaled by the display scaling factor and negated;
            // a margin of 8 at scaling 1.5 gives -12. Before the template is applied, PopupBorder
            // is null and the offset is 0.
            var horizontalOffset = PopupBorder == null
                ? 0
                : -PopupBorder.Margin.Left * DisplayHelper.GetWindowsDisplayScaling();

            CustomPopupPlacement bottomPopup = new CustomPopupPlacement(
                new Point(horizontalOffset, GetVerticalOffset()),
                PopupPrimaryAxis.Vertical);

            CustomPopupPlacement topPopup = new CustomPopupPlacement(
                new Point(horizontalOffset, 0),
                PopupPrimaryAxis.Horizontal);

            // Popup tries these in array order, so the vertical placement comes first and the
            // horizontal one is the alternative when the first does not fit.
            return new[]
            {
                bottomPopup,
                topPopup
            };
        }

        private void MainButtonOnClick(object sender, RoutedEventArgs e)
        {
            HandleItemClicked();
        }

        private void SetupDropDownPlacement()
        {
            if (DropDownPopup != null)
            {
                // Switching to Custom makes the popup call PlacePopup; without it the callback set
                // in OnApplyTemplate is ignored.
                DropDownPopup.Placement = PlacementMode.Custom;
            }
        }
    }
}
