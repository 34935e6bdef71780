/*
 * Shows a vector icon whose DrawingImage is looked up from resources by its IconTypes value,
 * recolored with IconBrush or DisabledIconBrush, and whose own size comes from the enum member's
 * SizeAttribute or the drawing's clip bounds. SynchronizeDrawing is the central path: the IconType
 * callback, OnApplyTemplate, OnLoaded, theme changes and IsEnabled changes all run it. It ends by
 * recoloring a clone of the drawing through SynchronizeBrushRecursively. A Custom type skips the
 * lookup and keeps a Drawing set from outside, but is still recolored. The template must hold an
 * Image named ImageObject and may hold two named status bubbles, shown according to the enum
 * member's IconStatusBubbleAttribute. Loaded and Unloaded trade handlers, so subscriptions,
 * including the static ThemeProvider.ThemeChanged event, are made on load and removed on unload.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Icons.Accessibility;
using RalsaFen.Controls.Exceptions;
using RalsaFen.Controls.Helpers;
using RalsaFen.Controls.Theming;
using JetBrains.Annotations;

namespace RalsaFen.Controls.Controls.Icons
{
    [UsedImplicitly]
    [InfoBarBadgeContent]
    public sealed class Icon : Control, IDisposable
    {
        /// <summary>
        /// This class only registers the property, with State.Info as the default, and never reads
        /// it itself.
        /// </summary>
        public static readonly DependencyProperty StateProperty;
        public State State
        {
            get => (State)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
        /// <summary>
        /// Replaces IconBrush while IsEnabled is false; it defaults to null, which leaves a
        /// disabled icon's colors as the resource draws them.
        /// </summary>
        public static readonly DependencyProperty DisabledIconBrushProperty;
        public System.Windows.Media.Brush DisabledIconBrush
        {
            get => (System.Windows.Media.Brush)GetValue(DisabledIconBrushProperty);
            set => SetValue(DisabledIconBrushProperty, value);
        }
        public static readonly DependencyProperty DrawingProperty;
        public static readonly DependencyProperty IconTypeProperty;
        /// <summary>
        /// When true, the Image follows the control's Width and Height; when false, the default, it
        /// takes its source's own size (see UpdateImageSize).
        /// </summary>
        public static readonly DependencyProperty ScaleImageWithControlSizeProperty;
        public IconTypes IconType
        {
            get => (IconTypes)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }
        public DrawingImage Drawing
        {
            get => (DrawingImage)GetValue(DrawingProperty);
            set => SetValue(DrawingProperty, value);
        }
        public bool ScaleImageWithControlSize
        {
            get => (bool)GetValue(ScaleImageWithControlSizeProperty);
            set => SetValue(ScaleImageWithControlSizeProperty, value);
        }
        /// <summary>
        /// Defaults to null, in which case an enabled icon keeps the colors from its resource.
        /// </summary>
        public static readonly DependencyProperty IconBrushProperty;
        public System.Windows.Media.Brush IconBrush
        {
            get => (System.Windows.Media.Brush)GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }
        /// <summary>
        /// Name of the Image part the template must contain; the two bubble names below are
        /// optional parts looked up by ShowBubble and HideBubble.
        /// </summary>
        private const string ImageObject = "ImageObject";
        private const string StatusBubble24Name = "StatusBubble24";
        private const string StatusBubble16Name = "StatusBubble16";
        private readonly object _lock = new object();
        private Image? _image;
        /// <summary>
        /// True while AttachEvents' handlers are subscribed; DetachEvents also relies on it before
        /// removing the theme subscription made in OnLoaded.
        /// </summary>
        private bool _eventsAttached;

        static Icon()
        {
            DrawingProperty = DependencyProperty.Register(
                "Drawing",
                typeof(DrawingImage),
                typeof(Icon),
                new PropertyMetadata(new DrawingImage() { Drawing = new DrawingGroup() }));

            IconTypeProperty = DependencyProperty.Register(
                nameof(IconType),
                typeof(IconTypes),
                typeof(Icon),
                new PropertyMetadata(IconTypes.Custom, IconTypePropertyChangedCallback));

            ScaleImageWithControlSizeProperty = DependencyProperty.Register(
                nameof(ScaleImageWithControlSize),
                typeof(bool),
                typeof(Icon),
                new PropertyMetadata(
                    false,
                    OnScaleImageWithControlSizeChanged));

            IconBrushProperty = DependencyProperty.Register(
                nameof(IconBrush),
                typeof(System.Windows.Media.Brush),
                typeof(Icon),
                new PropertyMetadata(
                    null,
                    OnIconBrushChanged));

            DisabledIconBrushProperty = DependencyProperty.Register(
                nameof(DisabledIconBrush),
                typeof(System.Windows.Media.Brush),
                typeof(Icon),
                new PropertyMetadata(
                    null));
            StateProperty = DependencyProperty.Register(
                "State",
                typeof(State),
                typeof(Icon),
                new PropertyMetadata(
                    State.Info));
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Icon),
                new FrameworkPropertyMetadata(typeof(Icon)));
        }

        public Icon()
        {
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // IconType defaults to Custom and Drawing to a non-null empty image, so this throws
            // only for a Custom icon whose Drawing was explicitly set to null.
            if (IconType == IconTypes.Custom && Drawing == null)
            {
                throw new RalsaFenAggregateException(
                    "Icon drawing image not set!",
                    new RalsaFenMandatoryComponentMissingException(nameof(IconType), typeof(IconTypes)),
                    new RalsaFenMandatoryComponentMissingException(nameof(Drawing), typeof(DrawingImage)));
            }

            _image = Template.FindName(ImageObject, this) as Image;
            Guard.ThrowIfComponentNull(_image, ImageObject);

            // Runs after _image is found because the brush pass returns early without it, and an
            // IconType callback that fired before the template could not recolor.
            SynchronizeDrawing(IconType);
            UpdateImageSize();
            AttachEvents();
        }

        public void Dispose()
        {
            ActionsUtilities.RunSafe(
                () =>
                {
                    this.Unloaded -= OnUnloaded;
                });

            DetachEvents();
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new IconAutomationPeer(this);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AttachEvents();
            SynchronizeDrawing(IconType);
            // ThemeChanged is static, so this subscription references the control until
            // DetachEvents removes it; each theme change reloads the drawing from the current
            // resources.
            ThemeProvider.ThemeChanged += ThemeProviderOnThemeChanged;
            this.Loaded -= OnLoaded;
        }

        private void ThemeProviderOnThemeChanged(object sender, EventArgs e)
        {
            this.SynchronizeDrawing(IconType);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DetachEvents();
            this.Loaded += OnLoaded;
        }

        private void AttachEvents()
        {
            if (_eventsAttached)
            {
                return;
            }

            lock (_lock)
            {
                this.ToolTipOpening += (PanelPlacementCalculator.OnToolTipOpening);
                this.ToolTipClosing += (PanelPlacementCalculator.OnToolTipClosing);
                this.SizeChanged += OnSizeChanged;
                this.IsEnabledChanged += OnIsEnabledChanged;

                _eventsAttached = true;
            }
        }

        private void DetachEvents()
        {
            if (!_eventsAttached)
            {
                return;
            }

            lock (_lock)
            {
                // Removed alongside the instance handlers, so the next OnLoaded can subscribe
                // again without a duplicate.
                ThemeProvider.ThemeChanged -= ThemeProviderOnThemeChanged;
                ActionsUtilities.RunSafe(
                    () =>
                    {
                        this.IsEnabledChanged -= OnIsEnabledChanged;
                    });

                ActionsUtilities.RunSafe(
                    () =>
                    {
                        this.SizeChanged -= OnSizeChanged;
                    });

                ActionsUtilities.RunSafe(
                    () =>
                    {
                        this.ToolTipClosing -= PanelPlacementCalculator.OnToolTipClosing;
                    });

                ActionsUtilities.RunSafe(
                    () =>
                    {
                        this.ToolTipOpening -= PanelPlacementCalculator.OnToolTipOpening;
                    });

                _eventsAttached = false;
            }
        }

        private void SynchronizeDrawing(IconTypes? iconType, Brush? newBrush = null)
        {
            // Custom and null skip the lookup and keep whatever Drawing holds, but they still fall
            // through to the brush pass at the end.
            if (iconType != null && iconType != IconTypes.Custom)
            {
                // The key is the enum member's name followed by ImageDrawing; FindResource throws
                // if the key cannot be resolved, and a resource of another type yields null.
                Drawing = FindResource($"{iconType}ImageDrawing") as DrawingImage;

                // Size and bubble updates need both a found drawing and a template, so they are
                // skipped for early callbacks.
                if (Drawing != null && Template != null)
                {
                    SynchronizeSize(Drawing.Drawing as DrawingGroup, iconType.Value);
                    // Reads the IconType property rather than the argument; in every caller here,
                    // including the change callback, the two hold the same value.
                    var attribute = this.IconType.GetAttribute<IconStatusBubbleAttribute>();
                    if (attribute != null)
                    {
                        this.ShowBubble(attribute.Size);
                    }
                    else
                    {
                        this.HideBubble();
                    }
                }
            }

            SynchronizeIconBrush(newBrush);
        }

        private void SynchronizeIconBrush(Brush? newBrush = null)
        {
            if (_image == null)
            {
                return;
            }

            // CloneCurrentValue yields a modifiable copy, so even a frozen resource drawing can be
            // recolored; the copy replaces Drawing only when some geometry was touched, and the
            // resource itself stays unchanged.
            var clonedIcon = Drawing?.CloneCurrentValue();
            if (SynchronizeBrushRecursively(clonedIcon?.Drawing as DrawingGroup, newBrush) &&
                clonedIcon != null &&
                Drawing != null)
            {
                Drawing = clonedIcon;
            }
        }

        private bool SynchronizeBrushRecursively(DrawingGroup drawingGroup, Brush? newBrush)
        {
            var somethingChanged = false;

            // Child groups are handled first, depth first, so nested drawings receive the same
            // brush as top-level ones.
            if (drawingGroup != null && drawingGroup.Children.OfType<DrawingGroup>().Any())
            {
                foreach (DrawingGroup childDrawingGroup in drawingGroup.Children.OfType<DrawingGroup>())
                {
                    if (SynchronizeBrushRecursively(childDrawingGroup, newBrush))
                    {
                        somethingChanged = true;
                    }
                }
            }

            if (drawingGroup == null)
            {
                return false;
            }

            // Only GeometryDrawing children are recolored; other drawing kinds inside a group are
            // left as they are.
            foreach (GeometryDrawing geometryDrawing in drawingGroup.Children.OfType<GeometryDrawing>())
            {
                // An explicit brush wins; otherwise the enabled state picks IconBrush or
                // DisabledIconBrush. If the result is null, every geometry is skipped and false is
                // returned, so Drawing is not replaced.
                var brush = newBrush ?? (this.IsEnabled ? this.IconBrush : this.DisabledIconBrush);
                if (brush == null)
                {
                    continue;
                }

                if (geometryDrawing.IsFrozen)
                {
                    continue;
                }

                // The fill takes priority: a geometry with both a fill and a pen keeps its pen
                // color, and an outline-only one gets its pen recolored. For example, two filled
                // paths and one stroked path all take the brush, and the call returns true.
                if (geometryDrawing.Brush != null)
                {
                    geometryDrawing.Brush = brush;
                }
                else if (geometryDrawing.Pen != null)
                {
                    geometryDrawing.Pen.Brush = brush;
                }

                somethingChanged = true;
            }

            return somethingChanged;
        }

        private void SynchronizeSize(DrawingGroup drawingGroup, IconTypes iconType)
        {
            if (drawingGroup == null)
            {
                return;
            }

            // A SizeAttribute on the enum member wins. Otherwise the clip geometry's bounds
            // decide, so a 24 by 24 clip rectangle sets Width and Height to 24. With neither, the
            // size is left unchanged.
            var attribute = iconType.GetAttribute<SizeAttribute>();
            if (attribute != null)
            {
                this.Height = attribute.Height;
                this.Width = attribute.Width;
                return;
            }

            var bounds = drawingGroup.ClipGeometry?.Bounds;
            if (bounds != null)
            {
                this.Height = bounds.Value.Height;
                this.Width = bounds.Value.Width;
            }
        }

        private void ShowBubble(IconStatusBubbleSize bubbleSize)
        {
            // Only Small and Medium have a bubble part; a missing or differently typed part is
            // skipped, and the other bubble's visibility is left as it was.
            switch (bubbleSize)
            {
                case IconStatusBubbleSize.Small:
                    {
                        if (Template.FindName(StatusBubble16Name, this) is NotificationIconStatus16 statusBubble16)
                        {
                            statusBubble16.Visibility = Visibility.Visible;
                        }

                        break;
                    }
                case IconStatusBubbleSize.Medium:
                    {
                        if (Template.FindName(StatusBubble24Name, this) is NotificationIconStatus24 statusBubble24)
                        {
                            statusBubble24.Visibility = Visibility.Visible;
                        }

                        break;
                    }
            }
        }

        private void HideBubble()
        {
            // Collapses both bubbles; this runs for icon types whose enum member has no
            // IconStatusBubbleAttribute.
            if (Template.FindName(StatusBubble16Name, this) is NotificationIconStatus16 statusBubble16)
            {
                statusBubble16.Visibility = Visibility.Collapsed;
            }
            if (Template.FindName(StatusBubble24Name, this) is NotificationIconStatus24 statusBubble24)
            {
                statusBubble24.Visibility = Visibility.Collapsed;
            }
        }

        private static void IconTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Icon icon)
            {
                icon.SynchronizeDrawing(e.NewValue as IconTypes?, null);
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is Icon icon)
            {
                icon.UpdateImageSize();
            }
        }

        private static void OnScaleImageWithControlSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Icon icon)
            {
                icon.UpdateImageSize();
            }
        }

        private static void OnIconBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Icon icon)
            {
                // While disabled, null is passed so the pass falls back to DisabledIconBrush, and
                // the new IconBrush waits for re-enabling. Setting IconBrush to null while enabled
                // recolors nothing, so the previous color stays until the drawing is reloaded.
                icon.SynchronizeIconBrush(icon.IsEnabled ? e.NewValue as Brush : null);
            }
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isEnabled)
            {
                // For non-Custom types the reload first restores the resource's own colors, then
                // the brush for the new state is applied; if that brush is null, the fresh colors
                // remain.
                this.SynchronizeDrawing(this.IconType, isEnabled ? this.IconBrush : this.DisabledIconBrush);
            }
        }

        private void UpdateImageSize()
        {
            if (_image == null)
            {
                return;
            }

            // With scaling on, the image copies the control's Width and Height, which
            // SynchronizeSize may have set from the attribute or the clip bounds.
            if (ScaleImageWithControlSize)
            {
                _image.Width = Width;
                _image.Height = Height;
                return;
            }

            // Otherwise the image takes its source's own size, which for a DrawingImage is the
            // drawing's bounds; with no Source the image size is not changed.
            if (_image.Source != null)
            {
                _image.Width = _image.Source.Width;
                _image.Height = _image.Source.Height;
            }
        }
    }
}
