/*
 * Shows a flag inside a frame whose BorderVisibility follows the chosen FlagType: the frame is
 * collapsed while no flag is chosen and visible once one is. The flag's DrawingImage is looked up
 * from resources by a key built from FlagType, and the Image part of the template is sized like
 * the control. SynchronizeDrawing runs from the FlagType change callback, OnApplyTemplate and
 * OnLoaded, so it covers values set before and after the template is applied. Loaded and Unloaded
 * take turns subscribing each other, so the tooltip and resize handlers are attached on each load
 * and detached on unload. _eventsAttached prevents duplicate subscriptions, and Dispose drops the
 * Unloaded hook.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalsaFen.Controls.Exceptions;
using RalsaFen.Controls.Helpers;
using JetBrains.Annotations;
using System;

namespace RalsaFen.Controls.Controls.Icons
{
    [UsedImplicitly]
    public sealed class FlagIcon : Control, IDisposable
    {
        /// <summary>
        /// The default is an empty DrawingImage with an empty DrawingGroup, so Drawing is non-null
        /// unless set to null.
        /// </summary>
        public static readonly DependencyProperty DrawingProperty;
        public Visibility BorderVisibility
        {
            get => (Visibility)GetValue(BorderVisibilityProperty);
            set => SetValue(BorderVisibilityProperty, value);
        }
        public FlagType FlagType
        {
            get => (FlagType)GetValue(FlagTypeProperty);
            set => SetValue(FlagTypeProperty, value);
        }
        public DrawingImage Drawing
        {
            get => (DrawingImage)GetValue(DrawingProperty);
            set => SetValue(DrawingProperty, value);
        }
        public static readonly DependencyProperty FlagTypeProperty;
        public static readonly DependencyProperty BorderVisibilityProperty;
        /// <summary>
        /// Name of the Image element that the control template must provide; OnApplyTemplate finds
        /// it by this string.
        /// </summary>
        private const string ImageObject = "ImageObject";
        private readonly object _lock = new object();
        private Image? _image;
        /// <summary>
        /// Records whether AttachEvents' handlers are currently subscribed; both attach and detach
        /// check it first to avoid doubling or redundant removal.
        /// </summary>
        private bool _eventsAttached;

        static FlagIcon()
        {
            DrawingProperty = DependencyProperty.Register(
                "Drawing",
                typeof(DrawingImage),
                typeof(FlagIcon),
                new PropertyMetadata(new DrawingImage() { Drawing = new DrawingGroup() }));

            FlagTypeProperty = DependencyProperty.Register(
                nameof(FlagType),
                typeof(FlagType),
                typeof(FlagIcon),
                new PropertyMetadata(FlagType.None, FlagTypePropertyChangedCallback));

            // Starts Visible, but the first SynchronizeDrawing with the default None, from
            // OnApplyTemplate or OnLoaded, collapses it.
            BorderVisibilityProperty = DependencyProperty.Register(
                nameof(BorderVisibility),
                typeof(Visibility),
                typeof(FlagIcon),
                new PropertyMetadata(Visibility.Visible));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(FlagIcon),
                new FrameworkPropertyMetadata(typeof(FlagIcon)));
        }

        public FlagIcon()
        {
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // With Drawing's non-null default, this fires only for FlagType None combined with a
            // Drawing explicitly set to null.
            if (FlagType == FlagType.None && Drawing == null)
            {
                throw new RalsaFenAggregateException(
                    "Icon drawing image not set!",
                    new RalsaFenMandatoryComponentMissingException(nameof(FlagType), typeof(IconTypes)),
                    new RalsaFenMandatoryComponentMissingException(nameof(Drawing), typeof(DrawingImage)));
            }

            // A missing part or one that is not an Image leaves null here, which is passed to
            // Guard with the part name before any use.
            _image = Template.FindName(ImageObject, this) as Image;
            Guard.ThrowIfComponentNull(_image, ImageObject);

            // Repeats the sync because a FlagType set before the template existed only updated
            // Drawing and the border; the image is then sized from the control.
            SynchronizeDrawing(FlagType);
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

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SynchronizeDrawing(FlagType);
            UpdateImageSize();
            AttachEvents();
            // Runs once per load; OnUnloaded re-adds it so that re-entering the tree resyncs the
            // drawing and reattaches handlers.
            this.Loaded -= OnLoaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Only the instance handlers are removed here; re-adding Loaded lets the next load
            // attach them again, while _eventsAttached stops a double subscription.
            DetachEvents();
            this.Loaded += OnLoaded;
        }

        private void AttachEvents()
        {
            // OnApplyTemplate and OnLoaded both call this, so the second call returns here and
            // each handler is added once.
            if (_eventsAttached)
            {
                return;
            }

            lock (_lock)
            {
                this.ToolTipOpening += (PanelPlacementCalculator.OnToolTipOpening);
                this.ToolTipClosing += (PanelPlacementCalculator.OnToolTipClosing);
                this.SizeChanged += OnSizeChanged;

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

        private void SynchronizeDrawing(FlagType? iconType)
        {
            // For None or null the border collapses but Drawing keeps its previous image, so any
            // earlier flag drawing remains assigned.
            if (iconType == null || iconType == FlagType.None)
            {
                BorderVisibility = Visibility.Collapsed;
                return;
            }

            BorderVisibility = Visibility.Visible;
            // Builds the key from the enum member's name plus FlagImageDrawing; FindResource
            // throws when the key is unresolved, and a non-DrawingImage resource gives null.
            Drawing = FindResource($"{iconType}FlagImageDrawing") as DrawingImage;
        }

        private static void FlagTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FlagIcon flag)
            {
                // The boxed enum in NewValue becomes a FlagType? through the as-cast, so the new
                // value reaches SynchronizeDrawing.
                flag.SynchronizeDrawing(e.NewValue as FlagType?);
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is FlagIcon flag)
            {
                flag.UpdateImageSize();
            }
        }

        private void UpdateImageSize()
        {
            if (_image == null)
            {
                return;
            }

            // Unset Width and Height are NaN, which the image takes on as well, leaving its size
            // to layout.
            _image.Width = Width;
            _image.Height = Height;
        }
    }
}
