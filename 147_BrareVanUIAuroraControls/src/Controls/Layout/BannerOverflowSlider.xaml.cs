/*
 * Lays out a horizontal rail of banners inside a templated ScrollViewer, showing one open banner
 * at a time with slices of its neighbours at the edges. Banners come from ItemsSource when it is
 * set, otherwise from the Banners content collection, and both are exposed through Items. Only
 * banners whose IsOpen is true are laid out, and _currentIndex counts among those. Collection
 * edits, layout property changes, viewport resizes, button clicks, arrow keys and closed banners
 * all lead into ArrangeBanners, which clamps the index, updates per-banner state,
 * CanScrollLeft/Right and PageIndicators, sizes each banner and moves the rail. The rail moves
 * through the private animatable RailOffset property, whose change callback scrolls the
 * ScrollViewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using BrareVan.UI.Aurora.Controls.Controls.Visuals;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout
{
    /// <summary>
    /// A slider that scrolls banners one at a time, with the neighbouring banners peeking on either side.
    /// </summary>
    [ContentProperty(nameof(Banners))]
    [TemplatePart(Name = ScrollViewerName, Type = typeof(ScrollViewer))]
    [TemplatePart(Name = ScrollLeftButtonName, Type = typeof(Button))]
    [TemplatePart(Name = ScrollRightButtonName, Type = typeof(Button))]
    public class BannerOverflowSlider : Control, IVersionedControl
    {
        private const string ScrollViewerName = "PART_ScrollViewer";
        private const string ScrollLeftButtonName = "PART_ScrollLeftButton";
        private const string ScrollRightButtonName = "PART_ScrollRightButton";

        /// <summary>
        /// One entry per open banner, true only at _currentIndex; exposed read-only through
        /// PageIndicators and kept in step by UpdatePageIndicators.
        /// </summary>
        private readonly ObservableCollection<bool> _pageIndicators = new();

        private ScrollViewer? _scrollViewer;
        /// <summary>
        /// The ScrollViewer's content, kept so its key and bring-into-view handlers can be removed
        /// again when the template changes.
        /// </summary>
        private UIElement? _rail;
        private Button? _scrollLeftButton;
        private Button? _scrollRightButton;
        /// <summary>
        /// Position among open banners only, not among all of Items; ArrangeBanners clamps it to
        /// 0..openCount-1 (0 when none are open), so callers may push it out of range.
        /// </summary>
        private int _currentIndex;

        public static readonly DependencyProperty SlideDurationProperty = DependencyProperty.Register(
            nameof(SlideDuration),
            typeof(Duration),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(300))));

        /// <summary>
        /// PeekWidth and BannerSpacing both re-run ArrangeBanners on change and reject negative,
        /// NaN or infinite values, which makes SetValue throw an ArgumentException.
        /// </summary>
        public static readonly DependencyProperty PeekWidthProperty = DependencyProperty.Register(
            nameof(PeekWidth),
            typeof(double),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(0d, OnLayoutPropertyChanged),
            IsValidLength);

        public static readonly DependencyProperty BannerSpacingProperty = DependencyProperty.Register(
            nameof(BannerSpacing),
            typeof(double),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(0d, OnLayoutPropertyChanged),
            IsValidLength);

        /// <summary>
        /// Frozen so the single static instance can be shared by every slider.
        /// </summary>
        private static readonly IEasingFunction SlideEasing = CreateFrozenEaseOut();

        /// <summary>
        /// Private animatable property mirroring ScrollViewer.HorizontalOffset, which is read-only
        /// and cannot be animated; its change callback forwards each value to
        /// ScrollToHorizontalOffset.
        /// </summary>
        private static readonly DependencyProperty RailOffsetProperty = DependencyProperty.Register(
            "RailOffset",
            typeof(double),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(0d, OnRailOffsetChanged));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource),
            typeof(IEnumerable<Banner>),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Items holds whichever collection is in effect: ItemsSource when set, otherwise Banners.
        /// </summary>
        private static readonly DependencyPropertyKey ItemsPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Items),
            typeof(IEnumerable<Banner>),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ItemsProperty = ItemsPropertyKey.DependencyProperty;

        /// <summary>
        /// Both flags are written only by ArrangeBanners, from the clamped index.
        /// </summary>
        private static readonly DependencyPropertyKey CanScrollLeftPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(CanScrollLeft),
            typeof(bool),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(false));

        public static readonly DependencyProperty CanScrollLeftProperty = CanScrollLeftPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanScrollRightPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(CanScrollRight),
            typeof(bool),
            typeof(BannerOverflowSlider),
            new PropertyMetadata(false));

        public static readonly DependencyProperty CanScrollRightProperty = CanScrollRightPropertyKey.DependencyProperty;

        public Version Version => new(1, 0, 0);

        public ObservableCollection<Banner> Banners { get; } = new();

        static BannerOverflowSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BannerOverflowSlider),
                new FrameworkPropertyMetadata(typeof(BannerOverflowSlider)));
        }

        #region Constructors

        public BannerOverflowSlider()
        {
            // Items starts as Banners, so content added in XAML is laid out without any
            // ItemsSource.
            SetValue(ItemsPropertyKey, Banners);
            // Changes to Banners rearrange the rail; this weak subscription stays in place even
            // while an ItemsSource is set.
            WeakEventManager<ObservableCollection<Banner>, NotifyCollectionChangedEventArgs>.AddHandler(
                Banners,
                nameof(Banners.CollectionChanged),
                OnItemsChanged);
            // Banner.ClosedEvent is routed, so a close raised by any banner below this control
            // reaches OnBannerClosed.
            AddHandler(Banner.ClosedEvent, new RoutedEventHandler(OnBannerClosed));
        }

        #endregion

        #region Public dependency properties

        public IEnumerable<Banner>? ItemsSource
        {
            get => (IEnumerable<Banner>?)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public IEnumerable<Banner> Items => (IEnumerable<Banner>)GetValue(ItemsProperty);

        public bool CanScrollLeft => (bool)GetValue(CanScrollLeftProperty);

        public bool CanScrollRight => (bool)GetValue(CanScrollRightProperty);

        public IReadOnlyList<bool> PageIndicators => _pageIndicators;

        /// <summary>
        /// Gets or sets the duration of the sliding animation.
        /// </summary>
        public Duration SlideDuration
        {
            get => (Duration)GetValue(SlideDurationProperty);
            set => SetValue(SlideDurationProperty, value);
        }

        /// <summary>
        /// Gets or sets how much of the neighbouring banner peeks past the current one.
        /// </summary>
        public double PeekWidth
        {
            get => (double)GetValue(PeekWidthProperty);
            set => SetValue(PeekWidthProperty, value);
        }

        /// <summary>
        /// Gets or sets the space between the banners.
        /// </summary>
        public double BannerSpacing
        {
            get => (double)GetValue(BannerSpacingProperty);
            set => SetValue(BannerSpacingProperty, value);
        }

        /// <summary>
        /// The width a banner takes up on top of its own: the gap before the next one plus the preview of it.
        /// </summary>
        private double NeighbourAllowance => BannerSpacing + PeekWidth;

        private static bool IsValidLength(object value)
        {
            // Example: 12 passes; -1, NaN and PositiveInfinity fail.
            return value is double distance && distance >= 0 && double.IsFinite(distance);
        }

        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BannerOverflowSlider)d).ArrangeBanners();
        }

        #endregion

        #region Template parts

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaching first keeps a re-applied template from leaving handlers on the old parts;
            // RemoveHandler with a fresh delegate matches because delegates compare by target and
            // method.
            DetachTemplateParts();

            // Each part is optional; a missing or wrongly typed part stays null and the features
            // that need it are skipped.
            _scrollViewer = GetTemplateChild(ScrollViewerName) as ScrollViewer;
            _scrollLeftButton = GetTemplateChild(ScrollLeftButtonName) as Button;
            _scrollRightButton = GetTemplateChild(ScrollRightButtonName) as Button;

            if (_scrollViewer is not null)
            {
                WeakEventManager<ScrollViewer, ScrollChangedEventArgs>.AddHandler(
                    _scrollViewer,
                    nameof(ScrollViewer.ScrollChanged),
                    OnScrollChanged);
                // The key and bring-into-view handlers go on the rail, the element inside the
                // ScrollViewer, so they see events from the banners before the ScrollViewer acts
                // on them.
                _rail = _scrollViewer.Content as UIElement;
                _rail?.AddHandler(RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(OnRailRequestBringIntoView));
                _rail?.AddHandler(KeyDownEvent, new KeyEventHandler(OnRailKeyDown));
            }

            if (_scrollLeftButton is not null)
            {
                WeakEventManager<Button, RoutedEventArgs>.AddHandler(_scrollLeftButton, nameof(Button.Click), OnScrollLeftClick);
            }

            if (_scrollRightButton is not null)
            {
                WeakEventManager<Button, RoutedEventArgs>.AddHandler(_scrollRightButton, nameof(Button.Click), OnScrollRightClick);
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

            _rail?.RemoveHandler(RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(OnRailRequestBringIntoView));
            _rail?.RemoveHandler(KeyDownEvent, new KeyEventHandler(OnRailKeyDown));
            _rail = null;

            if (_scrollLeftButton is not null)
            {
                WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(_scrollLeftButton, nameof(Button.Click), OnScrollLeftClick);
            }

            if (_scrollRightButton is not null)
            {
                WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(_scrollRightButton, nameof(Button.Click), OnScrollRightClick);
            }
        }

        #endregion

        #region Items

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BannerOverflowSlider)d).OnItemsSourceChanged(e.OldValue as IEnumerable<Banner>, e.NewValue as IEnumerable<Banner>);
        }

        private void OnItemsSourceChanged(IEnumerable<Banner>? oldValue, IEnumerable<Banner>? newValue)
        {
            // Only observable sources are tracked; a plain IEnumerable is read afresh on each
            // arrange, so edits to it show up only when something else triggers one.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsChanged;
            }

            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemsChanged;
            }

            // Banners of the collection being replaced may have had their close buttons hidden;
            // ShowCloseButtons restores them as they leave the slider.
            ShowCloseButtons(oldValue ?? (IEnumerable?)Banners);

            SetValue(ItemsPropertyKey, newValue ?? Banners);

            // A new source starts at its first open banner.
            _currentIndex = 0;
            ArrangeBanners();
        }

        private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed banners leave with their close buttons restored; on Reset OldItems is null
            // and nothing is restored.
            ShowCloseButtons(e.OldItems);

            // Keeps the same banner current when items shift in front of it. Example: open A, B, C
            // with C current (2); removing A at index 0 gives CountOpenBefore(0) = 0 < 2, so the
            // index drops to 1, still C. Adding an open banner at index 0 instead gives 0 <= 2, so
            // the index becomes 3, again C. Only the first changed item is looked at, and Replace
            // and Move leave the index as it is.
            _currentIndex = e.Action switch
            {
                NotifyCollectionChangedAction.Reset => 0,
                NotifyCollectionChangedAction.Remove when IsFirstItemOpen(e.OldItems) && CountOpenBefore(e.OldStartingIndex) < _currentIndex
                    => _currentIndex - 1,
                NotifyCollectionChangedAction.Add when IsFirstItemOpen(e.NewItems) && CountOpenBefore(e.NewStartingIndex) <= _currentIndex
                    => _currentIndex + 1,
                _ => _currentIndex,
            };

            ArrangeBanners();
        }

        private static void ShowCloseButtons(IEnumerable? banners)
        {
            // Non-Banner entries are skipped, and a null list does nothing.
            var closedBanners = banners?.OfType<Banner>() ?? Enumerable.Empty<Banner>();

            foreach (var banner in closedBanners)
            {
                SetCloseButtonHidden(banner, false);
            }
        }

        private static bool IsFirstItemOpen(IList? items)
        {
            // Looks only at items[0]; an empty or null list counts as not open.
            return items is { Count: > 0 } && items[0] is Banner { IsOpen: true };
        }

        private int CountOpenBefore(int index)
        {
            // Counts over Items as they are after the change; a negative index, which the
            // collection event reports when no position applies, yields 0.
            return index < 0
                ? 0
                : Items.Take(index).Count(banner => banner.IsOpen);
        }

        #endregion

        #region Arranging

        /// <summary>
        /// Called for each open banner with its position among open banners; closed banners are
        /// never touched here.
        /// </summary>
        private static void ApplyBannerState(Banner banner, int index, int currentIndex, int count)
        {
            var isCurrent = index == currentIndex;

            // PositionInSet is one-based: the third of five open banners gets 3 of 5.
            banner.SetCurrentValue(AutomationProperties.PositionInSetProperty, index + 1);
            banner.SetCurrentValue(AutomationProperties.SizeOfSetProperty, count);

            // The generated name is bound only when no local value exists; the binding then
            // becomes the local value, so later calls leave it alone and a name set by the app is
            // never replaced.
            if (banner.ReadLocalValue(AutomationProperties.NameProperty) == DependencyProperty.UnsetValue)
            {
                banner.SetBinding(
                    AutomationProperties.NameProperty,
                    new MultiBinding
                    {
                        StringFormat = "{0}, {1}",
                        Bindings =
                        {
                            new Binding(nameof(Banner.Heading)) { RelativeSource = RelativeSource.Self },
                            new Binding(nameof(Banner.SubHeading)) { RelativeSource = RelativeSource.Self },
                        },
                    });
            }

            // SetCurrentValue changes the effective values without replacing bindings set on the
            // banner.
            banner.SetCurrentValue(Banner.SizeProperty, ComponentSize.Sm);
            banner.SetCurrentValue(Banner.VariantProperty, BannerVariant.Promotion);
            // Banners left of the current one have their close button hidden; the current one and
            // those to its right get it back.
            SetCloseButtonHidden(banner, index < currentIndex);
            banner.SetCurrentValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
            banner.SetCurrentValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Only the current banner takes mouse input, focus and Tab or Ctrl+Tab navigation; the
            // peeking neighbours are inert.
            banner.SetCurrentValue(UIElement.IsHitTestVisibleProperty, isCurrent);
            banner.SetCurrentValue(UIElement.FocusableProperty, isCurrent);
            var keyboardNavigationMode = isCurrent
                ? KeyboardNavigationMode.Continue
                : KeyboardNavigationMode.None;
            banner.SetCurrentValue(KeyboardNavigation.TabNavigationProperty, keyboardNavigationMode);
            banner.SetCurrentValue(KeyboardNavigation.ControlTabNavigationProperty, keyboardNavigationMode);
        }

        private static void SetCloseButtonHidden(Banner banner, bool hidden)
        {
            // Forces the template to be applied so CloseButton can be found even before the banner
            // has been laid out.
            banner.ApplyTemplate();

            // Banners whose template has no CloseButton UIElement are left alone.
            if (banner.Template?.FindName("CloseButton", banner) is not UIElement closeButton)
            {
                return;
            }

            // Clearing rather than setting Visible hands visibility back to whatever the template
            // or style gives it.
            if (!hidden)
            {
                closeButton.ClearValue(UIElement.VisibilityProperty);
            }
            else if (closeButton.Visibility == Visibility.Visible)
            {
                // Only a Visible button is switched, so one already Collapsed stays collapsed;
                // Hidden keeps its layout space.
                closeButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The single layout pass every other path calls; animate is true only when scrolling by
        /// one banner.
        /// </summary>
        private void ArrangeBanners(bool animate = false)
        {
            // Only open banners take part; closed ones keep whatever width and state they last
            // had.
            var openBanners = Items.Where(banner => banner.IsOpen).ToList();
            var lastIndex = openBanners.Count - 1;

            // Example: with 3 open banners an index of 5 becomes 2 and -1 becomes 0; with none
            // open lastIndex is -1, the index becomes 0 and both scroll flags are false.
            _currentIndex = Math.Clamp(_currentIndex, 0, Math.Max(0, lastIndex));
            SetValue(CanScrollLeftPropertyKey, _currentIndex > 0);
            SetValue(CanScrollRightPropertyKey, _currentIndex < lastIndex);

            for (var i = 0; i < openBanners.Count; i++)
            {
                ApplyBannerState(openBanners[i], i, _currentIndex, openBanners.Count);
            }

            UpdatePageIndicators(openBanners.Count);

            var railWidth = GetRailWidth();
            // Flags, banner state and indicators above are already updated when this returns
            // early, before the template is applied or while the viewport has no width; sizing
            // waits for a later ScrollChanged.
            if (_scrollViewer is null || railWidth <= 0)
            {
                return;
            }

            var railOffset = 0d;
            for (var i = 0; i < openBanners.Count; i++)
            {
                var hasPrevious = i > 0;
                var hasNext = i < lastIndex;
                // Each neighbour takes NeighbourAllowance off the viewport width: end banners lose
                // one allowance, middle banners two. Example: rail 1000, BannerSpacing 16,
                // PeekWidth 40 (allowance 56) with three open banners gives widths 944, 888, 944.
                var width = Math.Max(0, railWidth - (hasPrevious ? NeighbourAllowance : 0) - (hasNext ? NeighbourAllowance : 0));

                // Width is set as a local value, so any width set on the banner itself is
                // overwritten.
                openBanners[i].Width = width;

                if (i < _currentIndex)
                {
                    // The offset counts each banner before the current one as its width plus
                    // BannerSpacing.
                    railOffset += width + BannerSpacing;
                }
            }

            // Backing off one allowance keeps the gap and PeekWidth of the previous banner in
            // view. Continuing the example with index 1: 944 + 16 = 960, minus 56 gives 904; at
            // index 0 nothing is subtracted, so the offset is 0.
            MoveRailTo(railOffset - (_currentIndex > 0 ? NeighbourAllowance : 0), animate);
        }

        private void UpdatePageIndicators(int count)
        {
            // Trims or pads the list to one entry per open banner, then writes only entries whose
            // value differs, so listeners see a Replace only where something changed. Example: 3
            // banners at index 1 give false, true, false.
            while (_pageIndicators.Count > count)
            {
                _pageIndicators.RemoveAt(_pageIndicators.Count - 1);
            }

            while (_pageIndicators.Count < count)
            {
                _pageIndicators.Add(false);
            }

            for (var i = 0; i < count; i++)
            {
                var isCurrent = i == _currentIndex;
                if (_pageIndicators[i] != isCurrent)
                {
                    _pageIndicators[i] = isCurrent;
                }
            }
        }

        private void MoveRailTo(double target, bool animate)
        {
            if (_scrollViewer is null)
            {
                return;
            }

            // The slide starts from the current scroll position, so an interrupted slide continues
            // from where the rail is.
            var from = _scrollViewer.HorizontalOffset;
            var duration = SlideDuration;
            // Animates only when asked, when SlideDuration is a positive fixed time span rather
            // than Automatic or Forever, and when the move exceeds half a pixel; otherwise it
            // jumps.
            if (animate && duration.HasTimeSpan && duration.TimeSpan > TimeSpan.Zero && Math.Abs(from - target) > 0.5)
            {
                BeginAnimation(
                    RailOffsetProperty,
                    new DoubleAnimation(from, target, duration) { EasingFunction = SlideEasing, FillBehavior = FillBehavior.Stop });
                // The base value keeps the rail at its target once the animation stops.
                SetValue(RailOffsetProperty, target);
            }
            else
            {
                // Setting the base value and then removing any running animation lets the target
                // take effect at once.
                SetValue(RailOffsetProperty, target);
                BeginAnimation(RailOffsetProperty, null);
                // Scrolled directly as well, because RailOffset's callback fires only when its
                // value changes, and after a resize the ScrollViewer may not be at the target even
                // though RailOffset already holds it.
                _scrollViewer.ScrollToHorizontalOffset(target);
            }
        }

        /// <summary>
        /// Fires for animated frames as well as base value changes, so the ScrollViewer follows
        /// each step of a slide.
        /// </summary>
        private static void OnRailOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BannerOverflowSlider)d)._scrollViewer?.ScrollToHorizontalOffset((double)e.NewValue);
        }

        private static IEasingFunction CreateFrozenEaseOut()
        {
            // Cubic ease-out: the slide starts fast and slows as it nears the target.
            var easing = new CubicEase { EasingMode = EasingMode.EaseOut };
            easing.Freeze();
            return easing;
        }

        private double GetRailWidth()
        {
            // Floored to whole pixels, so a viewport of 1000.6 yields 1000; 0 while there is no
            // ScrollViewer or no viewport width yet.
            return _scrollViewer is not null && _scrollViewer.ViewportWidth > 0
                ? Math.Floor(_scrollViewer.ViewportWidth)
                : 0;
        }

        /// <summary>
        /// Only size changes need a re-arrange, the offsets are driven by the arranging itself.
        /// </summary>
        private void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
        {
            // Setting widths in ArrangeBanners changes the extent and causes one more pass, which
            // assigns the same widths and so ends there.
            if (e.ViewportWidthChange != 0 || e.ExtentWidthChange != 0)
            {
                ArrangeBanners();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The mouse wheel scrolls the page.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            // If a handler already took the wheel, nothing is forwarded.
            if (e.Handled)
            {
                return;
            }

            // Handling the preview also marks the bubbling MouseWheel that shares its arguments,
            // so the inner ScrollViewer never scrolls; the fresh MouseWheel raised from this
            // control then bubbles on to ancestors such as a page ScrollViewer.
            e.Handled = true;
            RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = Mouse.MouseWheelEvent,
                Source = this,
            });
        }

        private void OnBannerClosed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is not Banner banner)
            {
                return;
            }

            // Read before anything is removed or rearranged, since either can take focus away from
            // the banner.
            var keyboardFocusWithin = banner.IsKeyboardFocusWithin;

            // Only the internal Banners collection is edited; with an ItemsSource the banner stays
            // in the source and drops out of the layout only if it no longer reports IsOpen.
            if (ItemsSource is null)
            {
                Banners.Remove(banner);
            }

            // Removal from Banners has already arranged once through OnItemsChanged; this call
            // also covers the ItemsSource case.
            ArrangeBanners();

            if (keyboardFocusWithin)
            {
                // Focus moves to the banner that is now current, or nowhere when no open banner
                // remains.
                FocusCurrentBanner();
            }
        }

        /// <summary>
        /// Requests from inside the rail are not allowed to scroll it; the slider as a whole is brought into view instead.
        /// </summary>
        private void OnRailRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
            BringIntoView();
        }

        private void OnRailKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right are handled even at either end, where clamping leaves the index
            // unchanged, so the ScrollViewer never scrolls by line.
            if (e.Key is Key.Left or Key.Right)
            {
                ScrollByBanner(e.Key is Key.Left ? -1 : 1);
                e.Handled = true;
            }
        }

        private void FocusCurrentBanner()
        {
            // Uses the same open-banner filter as ArrangeBanners so _currentIndex picks the same
            // banner; ElementAtOrDefault gives null when none are open.
            Items.Where(banner => banner.IsOpen).ElementAtOrDefault(_currentIndex)?.Focus();
        }

        #endregion

        #region Scrolling

        private void OnScrollLeftClick(object? sender, RoutedEventArgs e)
        {
            ScrollByBanner(-1);
        }

        private void OnScrollRightClick(object? sender, RoutedEventArgs e)
        {
            ScrollByBanner(1);
        }

        private void ScrollByBanner(int direction)
        {
            // Read before arranging, because arranging changes which banner is focusable.
            var keyboardFocusWithin = IsKeyboardFocusWithin;

            // No bounds check here: ArrangeBanners clamps, so Left at index 0 stays at 0 and, with
            // no distance to cover, does not animate.
            _currentIndex += direction;
            ArrangeBanners(animate: true);

            if (keyboardFocusWithin)
            {
                FocusCurrentBanner();
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
