/*
 * A ComboBox whose drop-down holds a search box that filters the items after a typing pause, an
 * optional pinned item shown above the list, and a no-results panel. Template parts are found in
 * OnApplyTemplate, and their handlers are attached on Loaded and detached on Unloaded, so the
 * parts must exist before the control loads. Each text change restarts a DispatcherTimer; when it
 * fires, ApplyFilter sets Items.Filter from FilterPredicate, switches the no-results state and
 * announces the result count through an existing automation peer. While the popup is open the
 * control holds mouse capture over its subtree, so clicks outside the popup reach
 * OnPreviewMouseLeftButtonDown and close it. Two flags, _typingMode and _searchBoxIsClearing, make
 * OnSelectionChanged put the previous selection back while filtering changes the visible items.
 * Selecting the pinned item clears the normal selection, and selecting a normal item clears the
 * pinned flag.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.InputFields;
using RalsaFen.Controls.Controls.Lists.Accessibility;
using RalsaFen.Controls.Helpers;
using TextBox = RalsaFen.Controls.Controls.InputFields.TextBox;

namespace RalsaFen.Controls.Controls.Lists
{
    /// <summary>
    /// Represents a searchable ComboBox control.
    /// </summary>
    public sealed class SearchableComboBox : ComboBox
    {
        public static readonly DependencyProperty SearchSuggestionProperty = DependencyProperty.Register(
            nameof(SearchSuggestion), typeof(string), typeof(SearchableComboBox), new PropertyMetadata(default(string?)));

        public static readonly DependencyProperty FilterPredicateProperty = DependencyProperty.Register(
            nameof(FilterPredicate), typeof(Func<object, string, bool>), typeof(SearchableComboBox), new PropertyMetadata(default(Func<object, string, bool>?)));

        /// <summary>
        /// Default is 300 ms. HandleTextChanged reads it only when it first creates the typing
        /// timer, so the interval in effect is the value at the first keystroke.
        /// </summary>
        public static readonly DependencyProperty FilterDelayMillisecondsProperty = DependencyProperty.Register(
            nameof(FilterDelayMilliseconds), typeof(int), typeof(SearchableComboBox), new PropertyMetadata(300));

        public static readonly DependencyProperty NoResultsTextProperty = DependencyProperty.Register(
            nameof(NoResultsText), typeof(string), typeof(SearchableComboBox), new PropertyMetadata(default(string?)));

        /// <summary>
        /// Changing the pinned item re-runs SetPinnedItemContainerVisibility, so setting it to null
        /// collapses the pinned row.
        /// </summary>
        public static readonly DependencyProperty PinnedItemProperty = DependencyProperty.Register(
            nameof(PinnedItem), typeof(object), typeof(SearchableComboBox), new PropertyMetadata(default(object?), OnPinnedItemPropertyChangedCallback));

        public static readonly DependencyProperty IsPinnedItemSelectableProperty = DependencyProperty.Register(
            nameof(IsPinnedItemSelectable), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(defaultValue: true));

        public static readonly DependencyProperty IsPinnedItemVisibleOnSearchProperty = DependencyProperty.Register(
            nameof(IsPinnedItemVisibleOnSearch), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(defaultValue: false));

        public static readonly DependencyProperty IsPinnedItemSelectedProperty = DependencyProperty.Register(
            nameof(IsPinnedItemSelected), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(defaultValue: false));

        /// <summary>
        /// Bubbling event raised from the pinned item's mouse-up handler before the selection logic
        /// runs, so it fires even when IsPinnedItemSelectable is false.
        /// </summary>
        private static readonly RoutedEvent PinnedItemClickedEvent = EventManager.RegisterRoutedEvent(
            "PinnedItemClicked",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(SearchableComboBox));

        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate; the template must use these
        /// exact names. The pinned item and its container are optional, and the other four are
        /// passed to Guard.
        /// </summary>
        private const string SearchBoxName = "Searchbox";
        private const string NoResultsContainerName = "NoResultsContainer";
        private const string PinnedItemName = "PinnedItem";
        private const string PinnedItemContainerName = "PinnedItemContainer";
        private const string ToggleButtonName = "ToggleButton";
        private const string DropDownScrollViewerName = "DropDownScrollViewer";

        private Panel? _noResultsContainer;
        private TextBox? _searchBox;
        private DispatcherTimer? _typingTimer;

        private ListBoxItem? _pinnedItem;
        private Panel? _pinnedItemContainer;
        private ComboBoxToggle? _comboBoxToggle;
        private ScrollViewer? _scrollViewer;
        /// <summary>
        /// Set only while SearchBoxOnClearClicked removes the filter, so OnSelectionChanged keeps
        /// the prior selection during that reset.
        /// </summary>
        private bool _searchBoxIsClearing;
        /// <summary>
        /// True from a text change until the debounced filter has run, or until the next left mouse
        /// press; while it is true, selection changes are reverted.
        /// </summary>
        private bool _typingMode;

        static SearchableComboBox()
        {
            // Adds default value for SearchableComboBox
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchableComboBox), new FrameworkPropertyMetadata(default(object)));
        }

        /// <summary>
        /// ApplyFilter sends its result announcements only through a peer of this exact type.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SearchableComboBoxAutomationPeer(this);
        }

        public event RoutedEventHandler PinnedItemClicked
        {
            add => AddHandler(PinnedItemClickedEvent, value);
            remove => RemoveHandler(PinnedItemClickedEvent, value);
        }

        /// <summary>
        /// Gets or sets the item that is pinned to the top of the list.
        /// </summary>
        /// <value>
        /// The item that is pinned to the top of the list.
        /// </value>
        public object? PinnedItem
        {
            get => GetValue(PinnedItemProperty);
            set => SetValue(PinnedItemProperty, value);
        }

        /// <summary>
        /// Gets or sets the text to be displayed when there are no results found.
        /// </summary>
        /// <value>
        /// The text to be displayed when there are no results found.
        /// </value>
        public string? NoResultsText
        {
            get => (string?)GetValue(NoResultsTextProperty);
            set => SetValue(NoResultsTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the filter predicate used to filter items based on search text.
        /// </summary>
        /// <value>
        /// The filter predicate used to filter items based on search text.
        /// </value>
        public Func<object, string, bool>? FilterPredicate
        {
            get => (Func<object, string, bool>?)GetValue(FilterPredicateProperty);
            set => SetValue(FilterPredicateProperty, value);
        }

        /// <summary>
        /// Gets or sets the delay in milliseconds before applying the filter when typing in the search box.
        /// </summary>
        public int FilterDelayMilliseconds
        {
            get => (int)GetValue(FilterDelayMillisecondsProperty);
            set => SetValue(FilterDelayMillisecondsProperty, value);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the pinned item can be selected.
        /// When true, clicking on the pinned item will select it.
        /// When false, the pinned item is not selectable and will behave like a regular item.
        /// </summary>
        public bool IsPinnedItemSelectable
        {
            get => (bool)GetValue(IsPinnedItemSelectableProperty);
            set => SetValue(IsPinnedItemSelectableProperty, value);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the pinned item is visible when searching
        /// </summary>
        public bool IsPinnedItemVisibleOnSearch
        {
            get => (bool)GetValue(IsPinnedItemVisibleOnSearchProperty);
            set => SetValue(IsPinnedItemVisibleOnSearchProperty, value);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the pinned item is selected.
        /// </summary>
        public bool IsPinnedItemSelected
        {
            get => (bool)GetValue(IsPinnedItemSelectedProperty);
            set 
            {
                SetValue(IsPinnedItemSelectedProperty, value);
                // Only this CLR setter copies the value to the template's pinned item;
                // OnApplyTemplate copies it again once the template is applied, since the item may
                // not exist before that.
                if (_pinnedItem is not null)
                {
                    _pinnedItem.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search suggestion displayed in the search box.
        /// </summary>
        public string? SearchSuggestion
        {
            get => (string?)GetValue(SearchSuggestionProperty);
            set => SetValue(SearchSuggestionProperty, value);
        }

        public SearchableComboBox()
        {
            // Set as a local value, so a style setter for FilterPredicate does not override it,
            // while a binding or a direct assignment replaces it.
            FilterPredicate = DefaultPredicate;
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            // Parts are resolved by name from the applied template; a part of the wrong type ends
            // up null, just like a missing one.
            _searchBox = Template.FindName(SearchBoxName, this) as TextBox;
            _noResultsContainer = Template.FindName(NoResultsContainerName, this) as Panel;
            _pinnedItem = Template.FindName(PinnedItemName, this) as ListBoxItem;
            _pinnedItemContainer = Template.FindName(PinnedItemContainerName, this) as Panel;
            _comboBoxToggle = Template.FindName(ToggleButtonName, this) as ComboBoxToggle;
            _scrollViewer = Template.FindName(DropDownScrollViewerName, this) as ScrollViewer;

            if (_pinnedItem is not null)
            {
                _pinnedItem.IsSelected = IsPinnedItemSelected;
            }

            Guard.ThrowIfComponentNull(_searchBox, SearchBoxName);
            Guard.ThrowIfComponentNull(_noResultsContainer, NoResultsContainerName);
            Guard.ThrowIfComponentNull(_comboBoxToggle, ToggleButtonName);
            Guard.ThrowIfComponentNull(_scrollViewer, DropDownScrollViewerName);

            base.OnApplyTemplate();
            // Forces a layout pass on the popup border and its nested panels right after the
            // template is applied, so sizes such as the search box's ActualHeight, which
            // GetVerticalOffset reads, are current.
            PopupBorder?.UpdateLayout();
            UpdateLayoutsRecursively(PopupBorder?.Child as Panel);

            // Handlers for the template parts are attached on Loaded rather than here, and
            // OnLoaded first detaches any earlier set.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <inheritdoc />
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // While the popup is open the control keeps mouse capture. Capture moving into the
            // search box is allowed to stay there; any other loss is answered by capturing this
            // control's subtree again and marking the event handled.
            if (DropDownPopup is not null && DropDownPopup.IsOpen)
            {
                if (_searchBox is not null)
                {
                    var focusedControl = Mouse.Captured as DependencyObject;

                    if (focusedControl is not null && _searchBox.IsAncestorOf(focusedControl))
                    {
                        e.Handled = true;
                        return;
                    }
                }

                Mouse.Capture(this, CaptureMode.SubTree);
                e.Handled = true;

                return;
            }

            base.OnLostMouseCapture(e);
        }

        /// <inheritdoc />
        protected override double GetVerticalOffset()
        {
            // Worked example: a search box 32 high with margins of 4 and 4, an ItemsPresenter top
            // margin of 8, borders of 1 and 1, and a scaling of 1.25 give -(40 + 8 + 2) × 1.25 =
            // -62.5. Any missing part counts as 0.
            var displayScaling = DisplayHelper.GetWindowsDisplayScaling();
            double searchHeight = _searchBox is not null
                ? _searchBox.ActualHeight + _searchBox.Margin.Top + _searchBox.Margin.Bottom
                : 0;

            double popupOffsetTop = ItemsPresenter is null ? 0 : ItemsPresenter.Margin.Top;
            double popupOffsetBottom = PopupBorder is null
                ? 0
                : PopupBorder.BorderThickness.Top + PopupBorder.BorderThickness.Bottom;

            var offset = -(searchHeight + popupOffsetTop + popupOffsetBottom) * displayScaling;

            return offset;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Prevent selection change when typing or clearing search box.
            if (_typingMode || _searchBoxIsClearing)
            {
                // Filtering can drop the selected item from the view and raise a selection change,
                // so the first removed item is put back. That reassignment re-enters this method
                // and lands in the same branch while the flag is still set, and the base ComboBox
                // never sees these changes.
                if (e.RemovedItems.Count > 0)
                {
                    SelectedItem = e.RemovedItems[0];
                }

                e.Handled = true;
                return;
            }

            // Clear pinned item selection when an item is selected.
            if (e.AddedItems.Count > 0)
            {
                ClearPinnedItemSelection();
            }

            // Any accepted selection change closes the drop-down, including one that only removes
            // items.
            base.OnSelectionChanged(e);
            CloseDropDown();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsDropDownOpen)
            {
                // Handle closing drop down
                if (e.Key == Key.Escape)
                {
                    CloseDropDown();
                    e.Handled = true;
                    return;
                }

                // Handle selecting item using keyboard
                if (e.Key == Key.Enter)
                {
                    // Only reached when the template has a pinned item. If the pinned item has
                    // focus it is selected; otherwise, with nothing selected, the result of
                    // ItemsControl.ContainerFromElement for the focused element is assigned, which
                    // is null when focus is outside an item container.
                    if (_pinnedItem is not null)
                    {
                        if (_pinnedItem.IsFocused)
                        {
                            SelectPinnedItem();
                            // Returns without calling the base or closing here, so the drop-down
                            // closes only if clearing the normal selection raises a selection
                            // change.
                            return;
                        }
                        else if (SelectedIndex == -1 && Keyboard.FocusedElement is DependencyObject focusedElement)
                        {
                            SelectedItem = ItemsControl.ContainerFromElement(this, focusedElement) as ComboBoxItem;
                        }
                    }

                    base.OnKeyDown(e);
                    CloseDropDown();
                    return;
                }
            }

            // Only Up and Down reach the base ComboBox here; other keys, whether or not the
            // drop-down is open, are not passed to the base apart from the Escape and Enter cases
            // above.
            if (e.Key is Key.Up or Key.Down)
            {
                base.OnKeyDown(e);
            }
        }

        /// <inheritdoc />
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Handle being able to scroll if the scroll viewer is not hovered but the drop down is still opened
            if (Equals(Mouse.Captured, this) && DropDownPopup?.IsOpen is true && _scrollViewer?.IsMouseOver is false)
            {
                // OpenDropDown re-captures the mouse and refreshes layout while the popup stays
                // open, and the wheel event itself is marked handled.
                OpenDropDown();
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseWheel(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each load and unload swaps which of the two lifecycle handlers is attached.
            // Detaching before attaching keeps the part handlers from being added twice on a
            // reload.
            Loaded -= OnLoaded;
            Unloaded += OnUnloaded;

            UnsubscribeFromEvents();
            SubscribeToEvents();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Loaded += OnLoaded;
            Unloaded -= OnUnloaded;

            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            // The pinned item's mouse-up is wired only when both the item and its container are in
            // the template. The null-forgiving operators below rely on OnApplyTemplate having
            // found the search box and the toggle.
            if (_pinnedItemContainer is not null && _pinnedItem is not null)
            {
                _pinnedItem.PreviewMouseLeftButtonUp += OnPinnedItemOnPreviewMouseLeftButtonUp;
            }

            _searchBox!.TextChanged += SearchBoxOnTextChanged!;
            _searchBox.ClearClicked += SearchBoxOnClearClicked;
            _comboBoxToggle!.Checked += ComboBoxToggleOnChecked;
            _comboBoxToggle.Unchecked += ComboBoxToggleOnUnchecked;
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        private void UnsubscribeFromEvents()
        {
            if (_pinnedItemContainer is not null && _pinnedItem is not null)
            {
                _pinnedItem.PreviewMouseLeftButtonUp -= OnPinnedItemOnPreviewMouseLeftButtonUp;
            }

            _searchBox!.TextChanged -= SearchBoxOnTextChanged!;
            _searchBox.ClearClicked -= SearchBoxOnClearClicked;
            _comboBoxToggle!.Checked -= ComboBoxToggleOnChecked;
            _comboBoxToggle.Unchecked -= ComboBoxToggleOnUnchecked;
            PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// The toggle's Checked and Unchecked events drive the popup, and OpenDropDown and
        /// CloseDropDown set IsChecked in turn; that re-enters these handlers once, and the
        /// repeated assignment changes nothing further.
        /// </summary>
        private void ComboBoxToggleOnUnchecked(object sender, RoutedEventArgs e)
        {
            CloseDropDown();
        }

        private void ComboBoxToggleOnChecked(object sender, RoutedEventArgs e)
        {
            OpenDropDown();
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left press ends typing mode, so a click made before the filter delay runs out
            // can change the selection.
            _typingMode = false;

            if (DropDownPopup is null || !DropDownPopup.IsOpen)
            {
                return;
            }

            // Handles clicking on search box or pinned item for opening or closing drop down
            if (DropDownPopup.IsMouseOver == true)
            {
                // Clicking the item that is already selected raises no selection change, so
                // OnSelectionChanged would not close the popup; it is closed here instead.
                if (IsMouseOverSelectedItem() || IsMouseOverSelectedPinnedItem())
                {
                    CloseDropDown();
                    e.Handled = true;
                }

                // A click on an element whose logical parents lead to the popup reopens it, which
                // re-captures the mouse and focuses the search box.
                if (IsPopupElement(e.OriginalSource as FrameworkElement))
                {
                    OpenDropDown();
                }

                return;
            }

            // Clicks outside the popup arrive here because of the subtree capture; they close the
            // drop-down and are marked handled.
            e.Handled = true;
            CloseDropDown();
        }

        private bool IsPopupElement(FrameworkElement? frameworkElement)
        {
            // Walks the logical Parent chain and stops with false at an element with no parent, or
            // at a parent that is not a FrameworkElement, because the cast then yields null.
            if (frameworkElement?.Parent is not null)
            {
                if (frameworkElement.Parent == DropDownPopup)
                {
                    return true;
                }

                return IsPopupElement(frameworkElement.Parent as FrameworkElement);
            }

            return false;
        }

        private ComboBoxItem? GetSelectedItemContainer()
        {
            // Null when no ComboBoxItem container exists for the selected item.
            if (ItemContainerGenerator.ContainerFromItem(SelectedItem) is ComboBoxItem comboBoxItem)
            {
                return comboBoxItem;
            }

            return null;
        }

        private bool IsMouseOverSelectedItem()
        {
            var selectedItemContainer = GetSelectedItemContainer();
            return selectedItemContainer is not null && selectedItemContainer.IsMouseOver;
        }

        private bool IsMouseOverSelectedPinnedItem()
        {
            return _pinnedItem is { IsMouseOver: true, IsSelected: true };
        }

        private void SelectPinnedItem()
        {
            // Does nothing when the pinned item is not selectable or is absent. The normal
            // selection is cleared first; that change has no added items, so OnSelectionChanged
            // does not reset the pinned flag that is set afterwards.
            if (!IsPinnedItemSelectable || _pinnedItem is null) return;
            
            SelectedIndex = -1;
            SelectedItem = null;
            IsPinnedItemSelected = true;
            _pinnedItem.IsSelected = true;
        }
        
        private void ClearPinnedItemSelection()
        {
            // Called from OnSelectionChanged when an item is added, so picking a normal item
            // unmarks the pinned one.
            if (_pinnedItem is null) return;
            
            IsPinnedItemSelected = false;
            _pinnedItem.IsSelected = false;
        }

        private void OnPinnedItemOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // PinnedItemClicked is raised first on each mouse-up over the pinned item, whether or
            // not the item can be selected, and the drop-down closes either way.
            RaiseEvent(new RoutedEventArgs(PinnedItemClickedEvent, this));
            SelectPinnedItem();
            CloseDropDown();
        }

        private void SearchBoxOnClearClicked(object sender, RoutedEventArgs e)
        {
            // The flag must be set before the filter is removed, because removing it changes the
            // visible items and can raise selection changes that OnSelectionChanged then reverts.
            _searchBoxIsClearing = true;
            ResetNoResultsError();
            SetPinnedItemContainerVisibility();
            Items.Filter = null;
            _searchBoxIsClearing = false;
        }

        private void CloseDropDown()
        {
            if (DropDownPopup is null || _comboBoxToggle is null)
            {
                return;
            }

            // Removing the filter means the next opening shows every item, while the search box
            // keeps its text. Capture is released last, so later clicks go to their normal
            // targets.
            DropDownPopup.IsOpen = false;
            IsDropDownOpen = false;
            _comboBoxToggle.IsChecked = false;
            Items.Filter = null;
            Mouse.Capture(null);
        }

        private void OpenDropDown()
        {
            if (DropDownPopup is null || _comboBoxToggle is null)
            {
                return;
            }

            // After opening, layouts are refreshed, the subtree is captured so that outside clicks
            // reach OnPreviewMouseLeftButtonDown, and focus moves to the search box for typing.
            DropDownPopup.IsOpen = true;
            IsDropDownOpen = true;
            _comboBoxToggle.IsChecked = true;

            UpdateLayoutsRecursively(PopupBorder?.Child as Panel);

            Mouse.Capture(this, CaptureMode.SubTree);
            _searchBox?.Focus();
        }

        private void UpdateLayoutsRecursively(Panel? panel)
        {
            // The control's own layout is updated at every level of the recursion and then each
            // child, with nested panels walked depth first. A null panel updates only the control.
            UpdateLayout();

            if (panel is null)
            {
                return;
            }

            foreach (UIElement item in panel.Children)
            {
                item?.UpdateLayout();

                if (item is Panel subPanel)
                {
                    UpdateLayoutsRecursively(subPanel);
                }
            }
        }

        private void SearchBoxOnTextChanged(object sender, TextChangedEventArgs e)
        {
            HandleTextChanged();
        }

        private void HandleTextChanged()
        {
            // Debounce: each change restarts a single lazily created timer. With the default 300
            // ms and keystrokes at 0, 100 and 250 ms, the filter runs once, about 550 ms after the
            // first keystroke.
            _typingMode = true;

            if (_typingTimer is null)
            {
                _typingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(FilterDelayMilliseconds) };
                _typingTimer.Tick += ValidateInput;
            }

            _typingTimer.Stop();
            _typingTimer.Start();
        }

        private void ValidateInput(object? sender,  EventArgs e)
        {
            if (sender is not DispatcherTimer typingTimer)
            {
                return;
            }

            // Stopping the timer makes it fire once per typing burst. Typing mode stays on until
            // the filter is applied, so selection changes caused by filtering are reverted.
            typingTimer.Stop();
            ApplyFilter();

            _typingMode = false;
        }

        /// <summary>
        /// Matches items whose ToString starts with the search box's current text, ignoring case
        /// under the invariant culture; empty text matches every item.
        /// </summary>
        private bool DefaultPredicate(object o, string text) => 
            o.ToString()!.StartsWith(_searchBox?.Text ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
        
        private void ApplyFilter()
        {
            // The lambda reads the text and the predicate each time it is evaluated, and with null
            // text no item passes. Items.Count then counts only the passing items: for example,
            // 'Ap' over Apple, Apricot and Banana gives 2 and the announcement '2 results found'.
            Items.Filter = o => _searchBox?.Text != null && FilterPredicate!.Invoke(o, _searchBox.Text);

            if (Items.Count == 0)
            {
                SetNoResultsError();
                // FromElement returns a peer only if one already exists, so nothing is announced
                // when no peer has been created for this control.
                if (UIElementAutomationPeer.FromElement(this) is SearchableComboBoxAutomationPeer searchableComboBoxAutomationPeer)
                {
                    searchableComboBoxAutomationPeer.RaiseNotificationEvent(AutomationNotificationKind.Other, AutomationNotificationProcessing.MostRecent, NoResultsText, string.Empty);
                }
            }
            else
            {
                ResetNoResultsError();
                if (UIElementAutomationPeer.FromElement(this) is SearchableComboBoxAutomationPeer searchableComboBoxAutomationPeer)
                {
                    searchableComboBoxAutomationPeer.RaiseNotificationEvent(AutomationNotificationKind.Other, AutomationNotificationProcessing.MostRecent, $"{Items.Count} results found", string.Empty);
                }
            }
            
            SetPinnedItemContainerVisibility();
        }

        private void SetPinnedItemContainerVisibility()
        {
            if (_pinnedItemContainer is null)
            {
                return;
            }

            // Show pinned item on search only if search box text is empty or IsPinnedItemVisibleOnSearch is true
            if (String.IsNullOrWhiteSpace(_searchBox?.Text) || IsPinnedItemVisibleOnSearch)
            {
                // Example: with PinnedItem set and the text 'ap', the row shows only if
                // IsPinnedItemVisibleOnSearch is true; a null PinnedItem collapses it in every
                // case.
                if (PinnedItem is not null)
                {
                    _pinnedItemContainer.Visibility = Visibility.Visible;
                    return;
                }
            }

            _pinnedItemContainer.Visibility = Visibility.Collapsed;
        }

        private void SetNoResultsError()
        {
            if (_noResultsContainer is not null)
            {
                _noResultsContainer.Visibility = Visibility.Visible;
            }

            if (_searchBox is not null)
            {
                _searchBox.IsError = true;
            }
        }

        private void ResetNoResultsError()
        {
            if (_noResultsContainer is not null)
            {
                _noResultsContainer.Visibility = Visibility.Collapsed;
            }

            if (_searchBox is not null)
            {
                _searchBox.IsError = false;
            }

            // Also stops any pending filter run, for example one scheduled before the clear button
            // was pressed.
            _typingTimer?.Stop();
        }

        private static void OnPinnedItemPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Before the template is applied the container is null and nothing changes.
            if (d is SearchableComboBox searchableComboBox)
            {
                searchableComboBox.SetPinnedItemContainerVisibility();
            }
        }
    }
}
