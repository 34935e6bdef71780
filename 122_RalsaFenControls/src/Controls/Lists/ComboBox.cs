/*
 * Extends the WPF combo box with sizing and spacing dependency properties and custom placement for
 * its dropdown. OnApplyTemplate finds the named template parts, passes each to
 * Guard.ThrowIfComponentNull and installs PlacePopup as the popup's placement callback.
 * OnItemsChanged also forces the template to apply. The _templateApplied and _itemsAssigned flags
 * let SetupDropDownPlacement run whichever of template and items comes last. When the item count
 * exceeds MaxDropDownItemsBeforeScrollbar, the popup's MaxHeight comes from GetPopupMaxHeight.
 * Otherwise GetVerticalOffset lines the selected item up with the box, or opens below it when
 * nothing is selected. Generated containers get automation position and set size.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Bars;
using ComboBoxAutomationPeer = RalsaFen.Controls.Controls.Buttons.Accessibility.ComboBoxAutomationPeer;
using ScrollViewer = RalsaFen.Controls.Controls.Scrolling.ScrollViewer;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Lists;

/// <summary>
/// Selectable content group.
/// </summary>
[ControlBarControl]
public class ComboBox : System.Windows.Controls.ComboBox
{
    public static readonly DependencyProperty MakeTightProperty;
    /// <summary>
    /// Defaults to 0, so every non-empty list counts as exceeding the limit and gets a computed
    /// MaxHeight.
    /// </summary>
    public static readonly DependencyProperty MaxDropDownItemsBeforeScrollbarProperty;
    public static readonly DependencyProperty ComboBoxSizeProperty;
    public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty;
    public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty;
    public static readonly DependencyProperty SuggestionProperty;

    private const string PopupBorderName = "DropDownBorder";
    private const string ToggleButtonName = "ToggleButton";
    private const string ItemsPresenterName = "ItemsPresenter";
    private const string ScrollViewerName = "DropDownScrollViewer";
    protected const string PopupName = "PART_Popup";

    static ComboBox()
    {
        MakeTightProperty = DependencyProperty.Register(
            nameof(MakeTight),
            typeof(bool),
            typeof(ComboBox),
            new PropertyMetadata(false));

        MaxDropDownItemsBeforeScrollbarProperty = DependencyProperty.Register(
            nameof(MaxDropDownItemsBeforeScrollbar),
            typeof(int),
            typeof(ComboBox),
            new PropertyMetadata(0));

        // Defaults to ContentSize.Custom.
        ComboBoxSizeProperty = DependencyProperty.Register(
            nameof(ComboBoxSize),
            typeof(ContentSize),
            typeof(ComboBox),
            new PropertyMetadata(ContentSize.Custom));

        FirstElementsTopSpacingEnabledProperty = DependencyProperty.Register(
            nameof(FirstElementsTopSpacingEnabled),
            typeof(bool),
            typeof(ComboBox),
            new PropertyMetadata(false));

        LastElementsBottomSpacingEnabledProperty = DependencyProperty.Register(
            nameof(LastElementsBottomSpacingEnabled),
            typeof(bool),
            typeof(ComboBox),
            new PropertyMetadata(false));

        SuggestionProperty = DependencyProperty.Register(
            nameof(Suggestion),
            typeof(string),
            typeof(ComboBox),
            new PropertyMetadata(null));

        DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBox), new FrameworkPropertyMetadata(null));
    }

    public ComboBox()
    {
        // Subscribing through WeakEventManager means the generator holds no strong reference to
        // this control. The handler needs the realized containers, so it acts only once generation
        // reports completion.
        WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(ItemContainerGenerator, nameof(ItemContainerGenerator.StatusChanged), OnItemContainerGeneratorStatusChanged);
    }

    public string Suggestion
    {
        get => (string)GetValue(SuggestionProperty);
        set => SetValue(SuggestionProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the first elements, listed in the dropdown list and placed right after the combo box ,
    /// top spacing will be at least <see cref="Spacings.Spacing075"/>.
    /// </summary>
    public bool FirstElementsTopSpacingEnabled
    {
        get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
        set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the last elements, listed in the dropdown list and placed right after the combo box,
    /// top Spacing will be at least <see cref="Spacings.Spacing075"/>.
    /// </summary>
    public bool LastElementsBottomSpacingEnabled
    {
        get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
        set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
    }

    /// <summary>
    /// Gets or sets the specific ComboBoxSize that this control has, which
    /// will be ignored if the control is used inside a ControlBar in which
    /// case the size will be determined by the ControlBar.
    /// </summary>
    public ContentSize ComboBoxSize
    {
        get => (ContentSize)GetValue(ComboBoxSizeProperty);
        set => SetValue(ComboBoxSizeProperty, value);
    }

    public int MaxDropDownItemsBeforeScrollbar
    {
        get => (int)GetValue(MaxDropDownItemsBeforeScrollbarProperty);
        set => SetValue(MaxDropDownItemsBeforeScrollbarProperty, value);
    }

    public bool MakeTight
    {
        get => (bool)GetValue(MakeTightProperty);
        set => SetValue(MakeTightProperty, value);
    }

    /// <summary>
    /// Records that OnApplyTemplate has run, so OnItemsChanged knows the popup and template parts
    /// have been looked up.
    /// </summary>
    private bool _templateApplied = false;
    /// <summary>
    /// Records that the items have changed at least once, so OnApplyTemplate knows to set up
    /// placement when items arrived before the template.
    /// </summary>
    private bool _itemsAssigned = false;
    protected Popup? DropDownPopup;
    protected FrameworkElement? ItemsPresenter;
    protected ScrollViewer? ScrollViewer;
    protected ComboBoxToggle? ToggleButton;
    protected Border? PopupBorder;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _templateApplied = true;

        ToggleButton = Template.FindName(ToggleButtonName, this) as ComboBoxToggle;
        ScrollViewer = Template.FindName(ScrollViewerName, this) as ScrollViewer;
        DropDownPopup = Template.FindName(PopupName, this) as Popup;
        ItemsPresenter = Template.FindName(ItemsPresenterName, this) as FrameworkElement;
        PopupBorder = Template.FindName(PopupBorderName, this) as Border;

        Guard.ThrowIfComponentNull<ComboBoxToggle>(ToggleButton, ToggleButtonName);
        Guard.ThrowIfComponentNull<ScrollViewer>(ScrollViewer, ScrollViewerName);
        Guard.ThrowIfComponentNull<Popup>(DropDownPopup, PopupName);
        Guard.ThrowIfComponentNull<FrameworkElement>(ItemsPresenter, ItemsPresenterName);
        Guard.ThrowIfComponentNull<Border>(PopupBorder, PopupBorderName);

        // From here on, every opening of the popup asks PlacePopup for candidate positions instead
        // of using a built-in placement.
        DropDownPopup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(PlacePopup);

        // Covers the order where items were assigned before the template existed. The reverse
        // order is handled in OnItemsChanged.
        if (_itemsAssigned)
        {
            SetupDropDownPlacement();
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ComboBoxAutomationPeer(this);
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        _itemsAssigned = true;
        ApplyTemplate();  // Ensures that the popup and scrollviewer are set up
        // ApplyTemplate may not reach OnApplyTemplate, for example when no template is set yet, so
        // the flag is checked rather than assumed.
        if (_templateApplied)
        {
            SetupDropDownPlacement();
        }
    }

    private void OnItemContainerGeneratorStatusChanged(object? sender, EventArgs e)
    {
        // Containers that are not realized come back null and are skipped. Position is 1-based:
        // the item at index 0 gets position 1 of Items.Count.
        if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var comboBoxItem = (ComboBoxItem?)ItemContainerGenerator.ContainerFromIndex(i);
                if (comboBoxItem is not null)
                {
                    AutomationProperties.SetPositionInSet(comboBoxItem, i + 1);
                    AutomationProperties.SetSizeOfSet(comboBoxItem, Items.Count);
                }
            }
        }
    }

    private void SetupDropDownPlacement()
    {
        if (DropDownPopup is not null)
        {
            // Custom placement makes the popup call PlacePopup each time it is positioned.
            DropDownPopup.Placement = PlacementMode.Custom;

            // Below the limit MaxHeight is left unchanged, including any value set while the list
            // was longer.
            if (Items.Count > MaxDropDownItemsBeforeScrollbar)
            {
                DropDownPopup.MaxHeight = GetPopupMaxHeight();
            }
        }
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Enter on a closed box is forwarded to the toggle's OnKeyDown and marked handled.
        if (!IsDropDownOpen && e.Key == Key.Enter)
        {
            ToggleButton?.OnKeyDown(this, e);
            e.Handled = true;
        }

        // Escape on an open box returns early, so the base class's preview-key handling does not
        // run for it.
        if (IsDropDownOpen && e.Key == Key.Escape)
        {
            return;
        }

        base.OnPreviewKeyDown(e);
    }

    /// <summary>
    /// Returns two candidate positions in order: first offset vertically by GetVerticalOffset, then
    /// flush with the target. MaxHeight is recomputed here because item sizes may only be measured
    /// by the time the popup opens.
    /// </summary>
    private CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
    {
        if (Items.Count > MaxDropDownItemsBeforeScrollbar && DropDownPopup is not null)
        {
            DropDownPopup.MaxHeight = GetPopupMaxHeight();
        }

        // The border's left margin is negated so the popup shifts left by that margin, scaled to
        // display pixels. For example, an 8 margin at 1.5 scaling gives -12.
        var popupBorderLeft = PopupBorder is null
            ? 0
            : -PopupBorder.Margin.Left * DisplayHelper.GetWindowsDisplayScaling();

        var placement1 = new CustomPopupPlacement(
            new Point(popupBorderLeft, GetVerticalOffset()),
            PopupPrimaryAxis.Vertical);
        var placement2 = new CustomPopupPlacement(
            new Point(popupBorderLeft, 0),
            PopupPrimaryAxis.Horizontal);

        return new[] { placement1, placement2 };
    }

    /// <summary>
    /// Three cases. Over the item limit, the popup moves up by half the scroll viewer's height, or
    /// by 0 without one. With no selection it opens below the box at its height plus bottom border.
    /// Otherwise it sums sizes up to the selected item and moves up by that amount.
    /// </summary>
    protected virtual double GetVerticalOffset()
    {
        double scaling = DisplayHelper.GetWindowsDisplayScaling();
        double result = 0;

        if (Items.Count > MaxDropDownItemsBeforeScrollbar)
        {
            if (ScrollViewer is not null)
            {
                return -(ScrollViewer.ActualHeight / 2) * scaling;
            }

            return result * scaling;
        }

        if (SelectedIndex == -1)
        {
            return (ActualHeight + BorderThickness.Bottom) * scaling;
        }

        // Example: presenter top margin 4, items 32 tall with no margins and index 2 selected.
        // Index 0 adds 4, index 1 adds 32 and index 2 adds 32. The total of 68 becomes -68 times
        // scaling, which puts item 2's top at the box's top.
        for (int i = 0; i < Items.Count; i++)
        {
            var itemContainer = (ComboBoxItem)ItemContainerGenerator.ContainerFromIndex(i);

            // The first item contributes only its margins plus the presenter's top margin, not its
            // height. Each later item adds its height and margins, and the loop stops after the
            // selected one.
            if (i == 0)
            {
                if (ItemsPresenter is not null)
                {
                    result += ItemsPresenter.Margin.Top + itemContainer!.Margin.Top + itemContainer.Margin.Bottom;
                }
            }
            else
            {
                result += itemContainer!.ActualHeight + itemContainer.Margin.Top + itemContainer.Margin.Bottom;
            }

            if (itemContainer.IsSelected)
            {
                break;
            }
        }

        return -result * scaling;
    }

    /// <summary>
    /// Starts from the box's own desired height, multiplied by the item limit. Adds 2 × (first item
    /// height − box height) × (limit − 1), floored at 0, then the border margins, the control
    /// padding and the border thickness. Example: box 32, item 36, limit 5 gives 160 + 32 = 192
    /// plus padding.
    /// </summary>
    private double GetPopupMaxHeight()
    {
        double actualHeight = DesiredSize.Height;
        double itemHeight = 4;
        double popupBorderPadding = PopupBorder == null ? 0 : PopupBorder.Margin.Top + PopupBorder.Margin.Bottom;
        double popupPadding = PopupBorder == null ? 0 : PopupBorder.BorderThickness.Bottom + PopupBorder.BorderThickness.Top;

        double subtracttedHeight = 0;

        ComboBoxItem? item = HasItems ? ItemContainerGenerator.ContainerFromIndex(0) as ComboBoxItem : null;

        // If there is neither a first container nor a selection box item, the result is one box
        // height plus padding. Otherwise itemHeight stays at 4 unless a first container exists to
        // measure.
        if (item is not null || SelectionBoxItem is not null)
        {
            if (item is not null)
            {
                itemHeight = item.DesiredSize.Height - actualHeight;
            }

            subtracttedHeight = itemHeight * 2 * (MaxDropDownItemsBeforeScrollbar - 1);
            // A limit of 0 or 1 makes this term zero or negative, so it is clamped. With the
            // default limit of 0 the multiplied height is also 0, leaving only the padding terms.
            subtracttedHeight = subtracttedHeight < 0 ? 0 : subtracttedHeight;
            actualHeight *= MaxDropDownItemsBeforeScrollbar;
        }

        return actualHeight + subtracttedHeight + popupBorderPadding + Padding.Bottom + Padding.Top + popupPadding;
    }
}
