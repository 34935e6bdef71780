/*
 * Hosts a horizontal row of Card elements, gives every card a width chosen by how many cards are
 * shown, and reports whether the template's scroll viewer can move left or right. Items points at
 * either the inline Cards collection or a bound ItemsSource, and collection-change handlers on
 * either feed UpdateCardWidths. OnApplyTemplate hooks the scroll viewer and two buttons through
 * weak events, and each scroll change recomputes CanScrollLeft and CanScrollRight. The buttons and
 * Shift+wheel step by one narrow card plus spacing, while a plain wheel is re-raised from the
 * control itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Card overflow slider container component that hosts cards
/// in a horizontal scroll row with optional navigation buttons.
/// </summary>
[ContentProperty(nameof(Cards))]
[TemplatePart(Name = ScrollViewerName, Type = typeof(ScrollViewer))]
[TemplatePart(Name = ScrollLeftButtonName, Type = typeof(Button))]
[TemplatePart(Name = ScrollRightButtonName, Type = typeof(Button))]
public class CardOverflowSlider : Control, IVersionedControl
{
    /// <summary>
    /// Width given to a lone card; GetCardWidth holds the fixed widths for two and three cards.
    /// </summary>
    private const int RailWidth = 800;
    /// <summary>
    /// Width for four or more cards, and also the step ScrollByCard uses with CardSpacing: one step
    /// is 208 + 12 = 220 units.
    /// </summary>
    private const int OverThreeWidth = 208;
    private const int CardSpacing = 12;
    private const string ScrollViewerName = "PART_ScrollViewer";
    private const string ScrollLeftButtonName = "PART_ScrollLeftButton";
    private const string ScrollRightButtonName = "PART_ScrollRightButton";
    /// <summary>
    /// Slack in device-independent units, so an offset within half a unit of either end still
    /// counts as that end being reached.
    /// </summary>
    private const double ScrollTolerance = 0.5;

    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
        nameof(ItemsSource),
        typeof(IEnumerable<Card>),
        typeof(CardOverflowSlider),
        new PropertyMetadata(null, OnItemsSourceChanged));

    /// <summary>
    /// Only this class can set Items, through this key, pointing it at Cards or at ItemsSource.
    /// </summary>
    private static readonly DependencyPropertyKey ItemsPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(Items),
            typeof(IEnumerable<Card>),
            typeof(CardOverflowSlider),
            new PropertyMetadata(null));

    public static readonly DependencyProperty ItemsProperty = ItemsPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey CanScrollLeftPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(CanScrollLeft),
            typeof(bool),
            typeof(CardOverflowSlider),
            new PropertyMetadata(false));

    public static readonly DependencyProperty CanScrollLeftProperty = CanScrollLeftPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey CanScrollRightPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(CanScrollRight),
            typeof(bool),
            typeof(CardOverflowSlider),
            new PropertyMetadata(false));

    public static readonly DependencyProperty CanScrollRightProperty = CanScrollRightPropertyKey.DependencyProperty;

    /// <summary>
    /// Kept so DetachTemplateParts can unhook handlers from these parts when a new template is
    /// applied.
    /// </summary>
    private ScrollViewer? _scrollViewer;
    private Button? _scrollLeftButton;
    private Button? _scrollRightButton;

    /// <summary>
    /// Gets the version of the control.
    /// </summary>
    public Version Version => new(1, 0, 0);

    static CardOverflowSlider()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CardOverflowSlider),
            new FrameworkPropertyMetadata(typeof(CardOverflowSlider)));
    }

    /// <summary>
    /// Receives cards declared as inline XAML content, through the ContentProperty attribute.
    /// </summary>
    public ObservableCollection<Card> Cards { get; } = [];

    public CardOverflowSlider()
    {
        // Items starts as Cards so widths are managed even when ItemsSource is never set; every
        // add or remove in Cards reruns UpdateCardWidths.
        SetValue(ItemsPropertyKey, Cards);
        WeakEventManager<ObservableCollection<Card>, NotifyCollectionChangedEventArgs>.AddHandler(
            Cards,
            nameof(ObservableCollection<Card>.CollectionChanged),
            OnItemsChanged);
    }

    /// <summary>
    /// Gets or sets the source collection for the card slider.
    /// </summary>
    public IEnumerable<Card>? ItemsSource
    {
        get => (IEnumerable<Card>?)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    /// <summary>
    /// Gets the cards that participate in the slider content.
    /// </summary>
    public IEnumerable<Card> Items => (IEnumerable<Card>)GetValue(ItemsProperty);

    /// <summary>
    /// Gets a value indicating whether content can move to the left.
    /// </summary>
    public bool CanScrollLeft => (bool)GetValue(CanScrollLeftProperty);

    /// <summary>
    /// Gets a value indicating whether content can move to the right.
    /// </summary>
    public bool CanScrollRight => (bool)GetValue(CanScrollRightProperty);

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Handlers on the previous template's parts are removed before the fields are replaced;
        // otherwise old buttons would keep scrolling.
        DetachTemplateParts();

        // A missing or wrongly typed part yields null, and the matching feature is then skipped.
        _scrollViewer = GetTemplateChild(ScrollViewerName) as ScrollViewer;
        _scrollLeftButton = GetTemplateChild(ScrollLeftButtonName) as Button;
        _scrollRightButton = GetTemplateChild(ScrollRightButtonName) as Button;

        if (_scrollViewer is not null)
        {
            WeakEventManager<ScrollViewer, ScrollChangedEventArgs>.AddHandler(
                _scrollViewer,
                nameof(ScrollViewer.ScrollChanged),
                OnScrollChanged);
        }

        if (_scrollLeftButton is not null)
        {
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(
                _scrollLeftButton,
                nameof(Button.Click),
                OnScrollLeftClick);
        }

        if (_scrollRightButton is not null)
        {
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(
                _scrollRightButton,
                nameof(Button.Click),
                OnScrollRightClick);
        }
    }

    private void DetachTemplateParts()
    {
        if (_scrollViewer is not null)
        {
            WeakEventManager<ScrollViewer, ScrollChangedEventArgs>.RemoveHandler(
                _scrollViewer,
                nameof(ScrollViewer.ScrollChanged),
                OnScrollChanged);
        }

        if (_scrollLeftButton is not null)
        {
            WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(
                _scrollLeftButton,
                nameof(Button.Click),
                OnScrollLeftClick);
        }

        if (_scrollRightButton is not null)
        {
            WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(
                _scrollRightButton,
                nameof(Button.Click),
                OnScrollRightClick);
        }
    }

    /// <summary>
    /// Static callback that forwards to the instance overload with both values cast, so a null
    /// source arrives as null.
    /// </summary>
    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (CardOverflowSlider)d;
        control.OnItemsSourceChanged(e.OldValue as IEnumerable<Card>, e.NewValue as IEnumerable<Card>);
    }

    /// <summary>
    /// Moves the change subscription from the old source to the new one, but only for sources
    /// implementing INotifyCollectionChanged; a plain enumerable gets its widths set once here and
    /// never again.
    /// </summary>
    private void OnItemsSourceChanged(IEnumerable<Card>? oldValue, IEnumerable<Card>? newValue)
    {
        if (oldValue is INotifyCollectionChanged oldCollection)
        {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(
                oldCollection,
                nameof(INotifyCollectionChanged.CollectionChanged),
                OnItemsChanged);
        }

        if (newValue is INotifyCollectionChanged newCollection)
        {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(
                newCollection,
                nameof(INotifyCollectionChanged.CollectionChanged),
                OnItemsChanged);
        }

        // Clearing ItemsSource to null falls back to the inline Cards, then widths are recomputed
        // for whichever set is now shown.
        SetValue(ItemsPropertyKey, newValue ?? Cards);
        UpdateCardWidths();
    }

    private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs? e)
    {
        UpdateCardWidths();
    }

    private void UpdateCardWidths()
    {
        // Items is read once into a list so the count and the cards resized come from the same
        // snapshot. Example: three cards each get 258; adding a fourth fires a change and all four
        // become 208. With zero cards nothing is set.
        var itemCount = Items.ToList();
        var width = GetCardWidth(itemCount.Count);
        foreach (var card in itemCount)
        {
            card.Width = width;
        }
    }

    private void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        // Example: extent 1000 and viewport 800 give a max offset of 200; at offset 0 left is
        // false and right true, since 0 < 199.5; at 199.8 right turns false.
        var maxOffset = e.ExtentWidth - e.ViewportWidth;
        SetValue(CanScrollLeftPropertyKey, e.HorizontalOffset > ScrollTolerance);
        SetValue(CanScrollRightPropertyKey, e.HorizontalOffset < maxOffset - ScrollTolerance);
    }

    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
        base.OnPreviewMouseWheel(e);

        if (e.Handled)
        {
            return;
        }

        // Once no earlier handler has taken the wheel, it is always consumed here, so the inner
        // ScrollViewer does not act on it.
        e.Handled = true;

        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
        {
            // A negative delta (wheel toward the user) moves right by one card step, and a
            // positive delta moves left.
            ScrollByCard(e.Delta < 0 ? 1 : -1);
        }
        else
        {
            // A new bubbling MouseWheel is raised with this control as source, so it travels to
            // ancestors, such as an outer scroll area, while skipping the inner scroll viewer,
            // which is a descendant.
            RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = Mouse.MouseWheelEvent,
                Source = this
            });
        }
    }

    private void OnScrollLeftClick(object? sender, RoutedEventArgs e)
    {
        ScrollByCard(-1);
    }

    private void OnScrollRightClick(object? sender, RoutedEventArgs e)
    {
        ScrollByCard(1);
    }

    private void ScrollByCard(int direction)
    {
        // The step is always 220 units, even when one to three cards are shown and they are wider.
        // Example: direction 1 at offset 100 requests 320.
        _scrollViewer?
            .ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset + direction * (OverThreeWidth + CardSpacing));
    }

    /// <summary>
    /// Counts 1, 2 and 3 map to 800, 394 and 258; every other count, zero included, maps to 208.
    /// Two cards of 394 plus one 12 gap total 800, and three of 258 plus two gaps total 798.
    /// </summary>
    private static int GetCardWidth(int cardCount)
    {
        return cardCount switch
        {
            1 => RailWidth,
            2 => 394,
            3 => 258,
            _ => OverThreeWidth
        };
    }

    /// <summary>
    /// Returns an empty string instead of the default type name.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
