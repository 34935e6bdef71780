/*
 * Lets a BannerOverflowSlider show one Banner per source item, while the slider itself is fed a
 * separate Banner collection. Setting either attached property replaces the slider's materializer.
 * The materializer owns that collection, fills it from the source and template, and keeps it in
 * step with later source changes. It listens through a weak CollectionChanged subscription, so the
 * source does not keep it alive. Banners appear only when both properties are set.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Controls.Visuals;

namespace BrareVan.LorbeRel.Products.Dashboard.Controls;

/// <summary>
///     Mirrors an item source into a child <see cref="Banner" /> for each item, built from <see cref="ItemTemplateProperty " /> with
///     the item as its data context.
///     Enables using the <see cref="BannerOverflowSlider.ItemsSource" /> with alternative templates for <see cref="Banner" />.
/// </summary>
internal static class TemplatedBanners
{
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached(
        "ItemsSource",
        typeof(IEnumerable),
        typeof(TemplatedBanners),
        new PropertyMetadata(null, OnConfigurationChanged));

    public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.RegisterAttached(
        "ItemTemplate",
        typeof(DataTemplate),
        typeof(TemplatedBanners),
        new PropertyMetadata(null, OnConfigurationChanged));

    /// <summary>
    /// Private per-slider slot holding the current materializer, so the next configuration change
    /// can unsubscribe it before a new one takes over.
    /// </summary>
    private static readonly DependencyProperty MaterializerProperty = DependencyProperty.RegisterAttached(
        "Materializer",
        typeof(Materializer),
        typeof(TemplatedBanners));

    public static IEnumerable? GetItemsSource(BannerOverflowSlider slider)
    {
        return (IEnumerable?)slider.GetValue(ItemsSourceProperty);
    }

    public static void SetItemsSource(BannerOverflowSlider slider, IEnumerable? value)
    {
        slider.SetValue(ItemsSourceProperty, value);
    }

    public static DataTemplate? GetItemTemplate(BannerOverflowSlider slider)
    {
        return (DataTemplate?)slider.GetValue(ItemTemplateProperty);
    }

    public static void SetItemTemplate(BannerOverflowSlider slider, DataTemplate? value)
    {
        slider.SetValue(ItemTemplateProperty, value);
    }

    /// <summary>
    /// Targets other than a BannerOverflowSlider are ignored.
    /// </summary>
    private static void OnConfigurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not BannerOverflowSlider slider)
        {
            return;
        }

        ((Materializer?)slider.GetValue(MaterializerProperty))?.Detach();

        // Detaching first stops the replaced materializer from reacting to source changes.
        // ItemsSource is pointed at the new Banners before Rebuild, so the slider sees the banners
        // arrive as collection changes.
        var materializer = new Materializer(GetItemsSource(slider), GetItemTemplate(slider));
        slider.SetValue(MaterializerProperty, materializer);
        slider.ItemsSource = materializer.Banners;
        materializer.Rebuild();
    }

    private sealed class Materializer
    {
        private readonly IEnumerable? _items;
        private readonly DataTemplate? _template;

        public Materializer(IEnumerable? items, DataTemplate? template)
        {
            _items = items;
            _template = template;
            Banners = new ObservableCollection<Banner>();
        }

        public ObservableCollection<Banner> Banners { get; }

        public void Rebuild()
        {
            Banners.Clear();
            // With a null source or template, the collection stays empty and no handler is
            // attached. Because of this, Materialize only ever runs with a template, which the
            // null-forgiving _template! relies on.
            if (_items == null || _template == null)
            {
                return;
            }

            if (_items is INotifyCollectionChanged collection)
            {
                // Removing the handler before adding it keeps repeated Rebuild calls, including
                // those made from OnItemsChanged, from subscribing twice.
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(collection, "CollectionChanged", OnItemsChanged);
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(collection, "CollectionChanged", OnItemsChanged);
            }

            foreach (var item in _items)
            {
                Banners.Add(Materialize(item));
            }
        }

        public void Detach()
        {
            if (_items is INotifyCollectionChanged collection)
            {
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler(collection, "CollectionChanged", OnItemsChanged);
            }
        }

        private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Inserts at the source's own positions. For example, two items added at index 2
                // become banners at 2 and 3.
                case NotifyCollectionChangedAction.Add when e.NewItems != null && e.NewStartingIndex >= 0:
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        Banners.Insert(e.NewStartingIndex + i, Materialize(e.NewItems[i]));
                    }

                    return;
                // Each RemoveAt shifts the next banner into the same slot, so removing three items
                // from index 1 calls RemoveAt(1) three times.
                case NotifyCollectionChangedAction.Remove when e.OldItems != null && e.OldStartingIndex >= 0:
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        Banners.RemoveAt(e.OldStartingIndex);
                    }

                    return;
            }

            // Replace, Move, Reset, and adds or removes that carry no starting index all fall
            // through to a full rebuild, which recreates every banner.
            Rebuild();
        }

        private Banner Materialize(object? item)
        {
            // LoadContent creates a fresh element tree on each call, so every item gets its own
            // Banner instance. A template whose root is not a Banner throws here.
            if (_template!.LoadContent() is not Banner banner)
            {
                throw new InvalidOperationException($"{nameof(TemplatedBanners)}.{nameof(ItemTemplateProperty)} must have a Banner as its root element.");
            }

            banner.DataContext = item;
            return banner;
        }
    }
}
