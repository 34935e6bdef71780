/*
 * Vertically virtualizes the items of an ItemsControl inside a ScrollViewer, creating containers
 * only for items near the viewport and estimating the rest from an average height. On load the
 * panel subscribes to the surrounding ScrollViewer's ScrollChanged event, and each scroll
 * invalidates measure at once and again after a 100 ms pause. Measure uses AverageHeightCache to
 * turn the scroll position into an item index range, generates and measures containers in that
 * range, and recycles or removes the others. Arrange stacks the realized children from an offset
 * derived from the average height. If they stop short of the viewport bottom while items remain,
 * arrange asks measure to realize one more item per pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace RalsaFen.Controls.Controls.Primitives;

public sealed partial class UnboundScrollVirtualizingStackPanel : VirtualizingPanel
{
    private IRecyclingItemContainerGenerator _itemContainerGenerator;
    private ScrollViewer _scrollOwner;
    private readonly AverageHeightCache _cache;
    private int _extraItemsCount;
    private readonly Debouncer _debouncer;

    /// <summary>
    /// Items are read from the concrete ItemContainerGenerator, since the recycling interface does
    /// not expose them.
    /// </summary>
    private ReadOnlyCollection<object> Items => ((System.Windows.Controls.ItemContainerGenerator)ItemContainerGenerator).Items;
    private ScrollViewer ScrollOwner => _scrollOwner;
    private IRecyclingItemContainerGenerator ItemContainerGenerator
    {
        get
        {
            if (_itemContainerGenerator != null)
            {
                return _itemContainerGenerator;
            }

            // Reading InternalChildren first makes the panel attach to its owner's generator
            // before the base property is read; the result is cached after that.
            _ = InternalChildren;
            _itemContainerGenerator = (IRecyclingItemContainerGenerator)base.ItemContainerGenerator;
            return _itemContainerGenerator;
        }
    }

    public UnboundScrollVirtualizingStackPanel()
    {
        _cache = new AverageHeightCache();
        var debounceInterval = TimeSpan.FromMilliseconds(100);
        _debouncer = new Debouncer(in debounceInterval);

        // Top alignment makes the panel arrange at its measured height rather than stretch to the
        // space it is given.
        VerticalAlignment = VerticalAlignment.Top;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Detaching on unload drops the ScrollChanged subscription, so the old ScrollViewer no longer
    /// drives this panel.
    /// </summary>
    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        SetScrollOwner(null);
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // The ScrollViewer returned by FindParent becomes the scroll owner; with none, measure and
        // arrange take their no-owner paths.
        ScrollViewer scrollOwner = this.FindParent<ScrollViewer>();
        SetScrollOwner(scrollOwner);
    }

    protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
    {
        // Containers for removed, replaced or moved positions are dropped from the children so
        // child order stays aligned with the generator; a Reset discards every measured height
        // because the item indexes no longer match.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Replace:
                RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                break;

            case NotifyCollectionChangedAction.Move:
                RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                break;

            case NotifyCollectionChangedAction.Reset:
                _cache.Clear();
                break;
        }

        InvalidateMeasure();
    }

    /// <summary>
    /// Unsubscribing the previous owner before subscribing the new one keeps at most one
    /// ScrollChanged handler attached, even when called twice with the same viewer.
    /// </summary>
    private void SetScrollOwner(ScrollViewer newScrollViewer)
    {
        if (_scrollOwner != null)
        {
            _scrollOwner.ScrollChanged -= OnScrollChanged;
        }

        _scrollOwner = newScrollViewer;

        if (_scrollOwner != null)
        {
            _scrollOwner.ScrollChanged += OnScrollChanged;
        }

        InvalidateMeasure();
    }

    private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Measure is invalidated immediately and once more 100 ms after the last scroll event, so
        // the position where scrolling settles is laid out again.
        InvalidateMeasure();
        _debouncer.Debounce(InvalidateMeasure);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Seeding the cache first matters because GetVisibleItemsRange returns the empty range (0,
        // -1) while the average height is still zero.
        EnsureCache();

        double totalHeight = _cache.GetTotalHeight(Items.Count);
        // An unbounded width is reported as 0, because WPF rejects an infinite size returned from
        // measure.
        double width = double.IsInfinity(availableSize.Width)
            ? 0
            : availableSize.Width;

        // Without a scroll owner nothing is realized; the panel only reports the estimated height
        // of all items.
        if (ScrollOwner == null)
        {
            return new Size(width, totalHeight);
        }

        (int firstVisibleIndex, int lastVisibleIndex) = GetVisibleItemsRange();
        double lastElementDesiredHeight = RealizeItemsInRange(firstVisibleIndex, lastVisibleIndex);
        VirtualizeItemsOutRange(firstVisibleIndex, lastVisibleIndex);

        // When the range spans every item, the measured sum replaces the estimate; for 5 items and
        // range 0..4, 4 equals 5 - 1, so the height is the sum of the five realized heights.
        totalHeight = lastVisibleIndex - firstVisibleIndex == (Items.Count - 1)
            ? lastElementDesiredHeight
            : totalHeight;

        return new Size(width, totalHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        int GetItemIndexFromChildIndex(int childIndex)
        {
            var position = new GeneratorPosition(childIndex, 0);
            return ItemContainerGenerator.IndexFromGeneratorPosition(position);
        }

        if (ScrollOwner == null)
        {
            return new Size(finalSize.Width, 0);
        }

        double averageItemHeight = _cache.GetAverageHeight();
        double viewportOffsetY = GetViewportOffsetY();
        // This reduces to minus viewportOffsetY, which is how far the panel's top has scrolled
        // above the viewport's top and is negative while the panel starts lower.
        double totalOffsetY = ScrollOwner.VerticalOffset - (ScrollOwner.VerticalOffset + viewportOffsetY);

        int firstActualItemIndex = GetItemIndexFromChildIndex(0);
        // Children start at the estimated position of the first realized item plus the remainder
        // of the scroll offset; with average 20, a scroll of 50 and first realized item 1, that
        // gives 50 % 20 + 1 * 20 = 30.
        double offsetY = viewportOffsetY > 0
            ? 0 :
            totalOffsetY % averageItemHeight + (firstActualItemIndex * averageItemHeight);

        for (int itemIndex = 0; itemIndex < InternalChildren.Count; itemIndex++)
        {
            var child = InternalChildren[itemIndex];
            // Each child spans the full width at its desired height, directly below the previous
            // one.
            child.Arrange(new Rect(0, offsetY, finalSize.Width, child.DesiredSize.Height));
            offsetY += child.DesiredSize.Height;
        }

        int lastActualItemIndex =
            InternalChildren.Count > 0 ? GetItemIndexFromChildIndex(InternalChildren.Count - 1) : -1;
        // The realized children fall short when their bottom lies above the viewport bottom while
        // later items exist; measure then reruns with one more extra item for GetLastItemIndex,
        // and arrange follows it again.
        bool outOfScrollRange = lastActualItemIndex < Items.Count - 1 && lastActualItemIndex >= 0;
        bool isLessThanTotalOffsetY = offsetY < totalOffsetY + ScrollOwner.ViewportHeight;

        if (isLessThanTotalOffsetY && outOfScrollRange)
        {
            _extraItemsCount++;
            InvalidateMeasure();

            return finalSize;
        }

        // Once the viewport is filled or no items remain, the extra count resets for the next
        // scroll.
        _extraItemsCount = 0;

        // If the children still end above the viewport bottom, or run past the arranged height,
        // they are laid out again bottom-up so the last child touches the bottom of finalSize.
        bool shouldMeasureAndArrange = finalSize.Height < offsetY;
        if (isLessThanTotalOffsetY || shouldMeasureAndArrange)
        {
            double childTop = finalSize.Height;
            for (int childIndex = InternalChildren.Count - 1; childIndex >= 0; childIndex--)
            {
                var child = InternalChildren[childIndex];
                childTop -= child.DesiredSize.Height;
                child.Arrange(new Rect(0, childTop, finalSize.Width, child.DesiredSize.Height));
            }
        }

        return finalSize;
    }

    /// <summary>
    /// Top of this panel relative to the top of the scroll viewport: negative once scrolled past.
    /// </summary>
    private double GetViewportOffsetY() => TranslatePoint(new Point(0, 0), ScrollOwner).Y;

    private (int Start, int End) GetVisibleItemsRange()
    {
        if (ScrollOwner == null)
        {
            return (0, -1);
        }

        double avgItemHeight = _cache.GetAverageHeight();
        if (avgItemHeight == 0)
        {
            return (0, -1);
        }

        double totalOffsetY = ScrollOwner.VerticalOffset - (ScrollOwner.VerticalOffset + GetViewportOffsetY());

        int GetFirstItemIndex()
        {
            // Start one item above the estimated first visible one, then step back while that
            // estimate lies past the offset; with offset 95 and average 20, floor(4.75) - 1 = 3
            // and 3 * 20 = 60 is not past 95, so the result is item 3, and a negative offset
            // clamps to 0.
            int startIndex = (int)Math.Floor(totalOffsetY / avgItemHeight) - 1;

            while (startIndex > 0 && startIndex * avgItemHeight > totalOffsetY)
            {
                startIndex--;
            }

            return Math.Max(startIndex, 0);
        }

        int GetLastItemIndex()
        {
            double viewportHeight = ScrollOwner.ViewportHeight;
            double maxVisibleOffsetY = totalOffsetY + viewportHeight;
            // End one item past the estimated last visible one, then grow while the estimate with
            // one extra pixel per item is short of the viewport bottom; with offset 95, viewport
            // 100 and average 20, floor(9.75) + 1 = 10 and 10 * 21 = 210 is not below 195, so 10
            // before adding extras and clamping to the last item.
            int endIndex = (int)Math.Floor(maxVisibleOffsetY / avgItemHeight) + 1;
            while (endIndex * (avgItemHeight + 1) < maxVisibleOffsetY)
            {
                endIndex++;
            }
            endIndex += _extraItemsCount;
            return Math.Min(endIndex, Items.Count - 1);
        }

        int startIndex = GetFirstItemIndex();
        int endIndex = GetLastItemIndex();

        return (startIndex, endIndex);
    }

    private double RealizeItemsInRange(int startIndex, int endIndex)
    {
        double desiredHeight = 0;

        var startPos = ItemContainerGenerator.GeneratorPositionFromIndex(startIndex);
        // A zero offset means the start item already has a container at that child index;
        // otherwise the position counts from the preceding realized child, so the new child goes
        // one slot after it.
        int childIndex = startPos.Offset == 0 ? startPos.Index : startPos.Index + 1;
        using (ItemContainerGenerator.StartAt(startPos, GeneratorDirection.Forward, allowStartAtRealizedItem: true))
        {
            for (int i = startIndex; i <= endIndex; i++, childIndex++)
            {
                UIElement child = (UIElement)ItemContainerGenerator.GenerateNext(out bool newlyRealized);
                // An already present container keeps its earlier measurement; its height is only
                // recorded in the cache and the sum.
                if (!newlyRealized && InternalChildren.Contains(child))
                {
                    desiredHeight += child.DesiredSize.Height;
                    _cache.Add(i, child.DesiredSize.Height);
                    continue;
                }

                // Inserting at childIndex keeps InternalChildren in item order, which arrange
                // relies on when it reads the first and last child's item index.
                if (childIndex >= InternalChildren.Count)
                {
                    AddInternalChild(child);
                }
                else
                {
                    InsertInternalChild(childIndex, child);
                }
                ItemContainerGenerator.PrepareItemContainer(child);

                // An unbounded measure lets each container report its natural height, which feeds
                // the average.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _cache.Add(i, child.DesiredSize.Height);
                desiredHeight += child.DesiredSize.Height;
            }
        }

        return desiredHeight;
    }
    private void VirtualizeItemsOutRange(int startIndex, int endIndex)
    {
        bool InRange(int itemIndex) => itemIndex >= startIndex && itemIndex <= endIndex;
        VirtualizationMode virtualizationMode = VirtualizingPanel.GetVirtualizationMode(ItemsControl.GetItemsOwner(this));
        // Walking the children from the end lets each removal happen without shifting the indexes
        // still to visit.
        for (int childIndex = InternalChildren.Count - 1; childIndex >= 0; childIndex--)
        {
            var pos = new GeneratorPosition(childIndex, 0);
            int itemIndex = ItemContainerGenerator.IndexFromGeneratorPosition(pos);

            // Children that the generator does not map to an item are left alone.
            if (itemIndex is -1) continue;

            if (!InRange(itemIndex))
            {
                // The owner's VirtualizationMode decides whether the container goes back to the
                // generator for reuse or is discarded.
                if (virtualizationMode == VirtualizationMode.Recycling)
                {
                    ItemContainerGenerator.Recycle(pos, 1);
                }
                else
                {
                    ItemContainerGenerator.Remove(pos, 1);
                }
                RemoveInternalChildRange(childIndex, 1);
            }
        }
    }

    private void EnsureCache()
    {
        if (Items.Count == 0)
        {
            return;
        }

        // Once any height is known nothing is done; otherwise one height is taken from the first
        // existing child, or from item 0 generated and measured for this purpose.
        if (_cache.GetAverageHeight() > 0)
        {
            return;
        }

        if (InternalChildren.Count != 0)
        {
            int itemIndex = ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(0, 0));
            double height = InternalChildren[0].DesiredSize.Height;
            _cache.Add(itemIndex, height);
            return;
        }

        var startPos = ItemContainerGenerator.GeneratorPositionFromIndex(0);
        using (ItemContainerGenerator.StartAt(startPos, GeneratorDirection.Forward, allowStartAtRealizedItem: true))
        {
            var child = (UIElement)ItemContainerGenerator.GenerateNext();
            AddInternalChild(child);
            ItemContainerGenerator.PrepareItemContainer(child);

            child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            _cache.Add(0, child.DesiredSize.Height);
        }
    }

    /// <summary>
    /// Keeps one height per item index so repeated measurements of the same item do not skew the
    /// average; unmeasured items are assumed to have the average height.
    /// </summary>
    private class AverageHeightCache
    {
        private readonly Dictionary<int, double> _measuredItems = new();
        private double _uniqueItemsHeight;
        private int _uniqueItemCount;

        public void Add(int index, double height)
        {
            if (!_measuredItems.ContainsKey(index))
            {
                _measuredItems[index] = height;
                _uniqueItemsHeight += height;
                _uniqueItemCount++;
                return;
            }

            // A remeasured item replaces its old height only when it differs by more than 0.1, and
            // the count stays the same.
            if (Math.Abs(_measuredItems[index] - height) > 0.1)
            {
                _uniqueItemsHeight -= _measuredItems[index];
                _uniqueItemsHeight += height;
                _measuredItems[index] = height;
            }
        }

        public double GetAverageHeight()
        {
            return _uniqueItemCount == 0 ? 0 : _uniqueItemsHeight / _uniqueItemCount;
        }

        public double GetTotalHeight(int totalItemsCount)
        {
            double avgItemHeight = GetAverageHeight();
            // With 3 measured items totalling 60 out of 10, the average is 20, 7 * 20 = 140 is
            // estimated and the total is 200.
            double itemsNotMeasuredHeight = (totalItemsCount - _uniqueItemCount) * avgItemHeight;
            double totalHeight = _uniqueItemsHeight + itemsNotMeasuredHeight;

            return totalHeight;
        }

        public void Clear()
        {
            _uniqueItemCount = 0;
            _uniqueItemsHeight = 0;
            _measuredItems.Clear();
        }
    }

    /// <summary>
    /// Runs the most recently given action once, after the delay passes without another Debounce
    /// call.
    /// </summary>
    private class Debouncer
    {
        private readonly DispatcherTimer _timer;
        private Action _action;

        public Debouncer(in TimeSpan delay)
        {
            _timer = new DispatcherTimer
            {
                Interval = delay
            };
            _timer.Tick += OnTick;
        }

        public void Debounce(Action action)
        {
            _action = action;
            // Restarting the timer on every call pushes the tick back by the full delay.
            _timer.Stop();
            _timer.Start();
        }

        private void OnTick(object sender, System.EventArgs e)
        {
            // Stopping the timer first makes each burst of calls run the action only once.
            _timer.Stop();
            _action?.Invoke();
        }
    }
}
