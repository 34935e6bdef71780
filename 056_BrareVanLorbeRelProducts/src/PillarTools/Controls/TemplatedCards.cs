/*
 * Attached properties that fill a CardOverflowSlider's Cards collection by creating a DataTemplate
 * instance for each item of a source sequence. Setting either ItemsSource or ItemTemplate discards
 * the slider's current Materializer and builds a new one. The Materializer is kept in a private
 * attached property, captures both values and rebuilds the cards at once. When the source raises
 * collection-change notifications, the Materializer mirrors single-range adds and removes in place
 * and rebuilds everything for any other change.
 */
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.PillarTools.Controls;

internal static class TemplatedCards
{
    /// <summary>
    /// Registered as attached, but the change callback ignores any target that is not a
    /// CardOverflowSlider, and the typed accessors below accept only that type.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached(
        "ItemsSource",
        typeof(IEnumerable),
        typeof(TemplatedCards),
        new PropertyMetadata(null, OnConfigurationChanged));

    public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.RegisterAttached(
        "ItemTemplate",
        typeof(DataTemplate),
        typeof(TemplatedCards),
        new PropertyMetadata(null, OnConfigurationChanged));

    /// <summary>
    /// Private per-slider slot for the current Materializer, so a later configuration change can
    /// unhook its collection listener before replacing it.
    /// </summary>
    private static readonly DependencyProperty MaterializerProperty = DependencyProperty.RegisterAttached(
        "Materializer",
        typeof(Materializer),
        typeof(TemplatedCards),
        new PropertyMetadata(null));

    public static IEnumerable GetItemsSource(CardOverflowSlider slider) =>
        (IEnumerable)slider.GetValue(ItemsSourceProperty);

    public static void SetItemsSource(CardOverflowSlider slider, IEnumerable value) =>
        slider.SetValue(ItemsSourceProperty, value);

    public static DataTemplate GetItemTemplate(CardOverflowSlider slider) =>
        (DataTemplate)slider.GetValue(ItemTemplateProperty);

    public static void SetItemTemplate(CardOverflowSlider slider, DataTemplate value) =>
        slider.SetValue(ItemTemplateProperty, value);

    private static void OnConfigurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not CardOverflowSlider slider)
        {
            return;
        }

        // Detaching first stops the old source's notifications from editing Cards after the new
        // Materializer has rebuilt them.
        if (slider.GetValue(MaterializerProperty) is Materializer previous)
        {
            previous.Detach();
        }

        var materializer = new Materializer(slider, GetItemsSource(slider), GetItemTemplate(slider));

        slider.SetValue(MaterializerProperty, materializer);
        materializer.Rebuild();
    }

    /// <summary>
    /// Holds one ItemsSource/ItemTemplate pair that never changes, so every new pair gets a new
    /// instance.
    /// </summary>
    private sealed class Materializer
    {
        private readonly CardOverflowSlider _slider;
        private readonly IEnumerable? _items;
        private readonly DataTemplate? _template;

        public Materializer(CardOverflowSlider slider, IEnumerable? items, DataTemplate? template)
        {
            _slider = slider;
            _items = items;
            _template = template;
        }

        public void Rebuild()
        {
            // Cards are cleared even when the source or template is null, so unsetting either
            // property leaves the slider empty.
            _slider.Cards.Clear();

            if (_items == null || _template == null)
            {
                return;
            }

            if (_items is INotifyCollectionChanged observable)
            {
                // Removing before adding leaves exactly one subscription when Rebuild runs again
                // from OnItemsChanged. The weak manager keeps the source from holding the
                // Materializer alive; the slider's private slot is what keeps it alive.
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(
                    observable,
                    nameof(INotifyCollectionChanged.CollectionChanged),
                    OnItemsChanged);

                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(
                    observable,
                    nameof(INotifyCollectionChanged.CollectionChanged),
                    OnItemsChanged);
            }

            foreach (var item in _items)
            {
                _slider.Cards.Add(Materialize(item));
            }
        }

        public void Detach()
        {
            if (_items is INotifyCollectionChanged observable)
            {
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(
                    observable,
                    nameof(INotifyCollectionChanged.CollectionChanged),
                    OnItemsChanged);
            }
        }

        private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Inserting at start index plus offset keeps source order: two items added at
                // index 1 land at Cards positions 1 and 2.
                case NotifyCollectionChangedAction.Add
                    when e.NewItems != null && e.NewStartingIndex >= 0:
                    for (var offset = 0; offset < e.NewItems.Count; offset++)
                    {
                        _slider.Cards.Insert(e.NewStartingIndex + offset, Materialize(e.NewItems[offset]));
                    }
                    return;

                case NotifyCollectionChangedAction.Remove
                    when e.OldItems != null && e.OldStartingIndex >= 0:
                    for (var offset = 0; offset < e.OldItems.Count; offset++)
                    {
                        // Each removal shifts the later cards down, so the same index is removed
                        // Count times: removing two items at index 3 calls RemoveAt(3) twice.
                        _slider.Cards.RemoveAt(e.OldStartingIndex);
                    }
                    return;
            }

            // Replace, Move and Reset, and adds or removes without a usable index, all fall
            // through to a full rebuild.
            Rebuild();
        }

        private Card Materialize(object? item)
        {
            // The template's root must be a Card, and any other root throws. The template is only
            // reached here after Rebuild has checked that it is set.
            var card = _template!.LoadContent() as Card
                ?? throw new InvalidOperationException(
                    $"{nameof(TemplatedCards)}.{nameof(ItemTemplateProperty)} must have a {nameof(Card)} as its root element.");

            card.DataContext = item;

            return card;
        }
    }
}
