/*
 * Shows a flag by looking up a DrawingImage resource whose key is built from the FlagType value,
 * and keeps the Image part of the control template sized like the control. The FlagType change
 * callback, OnApplyTemplate and OnLoaded all run SynchronizeDrawing, so the drawing follows the
 * enum whether FlagType is set before or after the template exists. Loaded and Unloaded take turns
 * subscribing each other, so the tooltip and resize handlers are attached on each load and
 * detached on unload. _eventsAttached keeps those attach and detach calls from being repeated, and
 * Dispose drops the Unloaded hook and detaches the rest.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalsaFen.Controls.Exceptions;
using RalsaFen.Controls.Helpers;
using JetBrains.Annotations;

namespace RalsaFen.Controls.Controls.Icons
{
    [UsedImplicitly]
    public sealed class Flag : Control, IDisposable
    {
        /// <summary>
        /// The default is an empty DrawingImage wrapping an empty DrawingGroup, so Drawing reads
        /// non-null until someone sets it to null.
        /// </summary>
        public static readonly DependencyProperty DrawingProperty;
        public FlagType FlagType
        {
            get => (FlagType)GetValue(FlagTypeProperty);
            set => SetValue(FlagTypeProperty, value);
        }
        public static readonly DependencyProperty FlagTypeProperty;
        public DrawingImage Drawing
        {
            get => (DrawingImage)GetValue(DrawingProperty);
            set => SetValue(DrawingProperty, value);
        }
        /// <summary>
        /// Name that the control template must give its Image element; OnApplyTemplate looks the
        /// element up by this string.
        /// </summary>
        private const string ImageObject = "ImageObject";
        /// <summary>
        /// Taken around every change to the handler subscriptions in AttachEvents and DetachEvents.
        /// </summary>
        private readonly object _lock = new object();
        private Image? _image;
        /// <summary>
        /// True while the handlers added in AttachEvents are subscribed, so repeated attach or
        /// detach calls return early.
        /// </summary>
        private bool _eventsAttached;

        static Flag()
        {
            DrawingProperty = DependencyProperty.Register(
                "Drawing",
                typeof(DrawingImage),
                typeof(Flag),
                new PropertyMetadata(new DrawingImage() { Drawing = new DrawingGroup() }));

            FlagTypeProperty = DependencyProperty.Register(
                nameof(FlagType),
                typeof(FlagType),
                typeof(Flag),
                new PropertyMetadata(FlagType.None, FlagTypePropertyChangedCallback));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Flag),
                new FrameworkPropertyMetadata(typeof(Flag)));
        }

        public Flag()
        {
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Because Drawing has a non-null default, this throws only when FlagType is None and
            // Drawing has been set to null explicitly.
            if (FlagType == FlagType.None && Drawing == null)
            {
                throw new RalsaFenAggregateException(
                    "Icon drawing image not set!",
                    new RalsaFenMandatoryComponentMissingException(nameof(FlagType), typeof(IconTypes)),
                    new RalsaFenMandatoryComponentMissingException(nameof(Drawing), typeof(DrawingImage)));
            }

            // The cast gives null if the part is missing or is not an Image; Guard receives that
            // result with the part name before _image is used.
            _image = Template.FindName(ImageObject, this) as Image;
            Guard.ThrowIfComponentNull(_image, ImageObject);

            // Re-running the sync here covers a FlagType that was set before the template existed;
            // sizing then copies the control's Width and Height onto the image.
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
            // Removing itself makes this run once per load; OnUnloaded adds it back so the next
            // load syncs and attaches again.
            this.Loaded -= OnLoaded;
        }

        /// <summary>
        /// Only detaches the instance handlers; the next OnLoaded attaches them again, and
        /// the _eventsAttached flag keeps that from subscribing twice.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DetachEvents();
            this.Loaded += OnLoaded;
        }

        private void AttachEvents()
        {
            // Calls from both OnApplyTemplate and OnLoaded end here on the second pass, so each
            // handler is added only once.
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
            // None or null leaves Drawing untouched, so switching back to None keeps the last flag
            // on screen.
            if (iconType == null || iconType == FlagType.None)
            {
                return;
            }

            // The key is the enum member's name followed by FlagImageDrawing; FindResource throws
            // if that key cannot be resolved, and a resource of another type yields null.
            Drawing = FindResource($"{iconType}FlagImageDrawing") as DrawingImage;
        }

        private static void FlagTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Flag flag)
            {
                // NewValue holds the boxed enum, which the as-cast turns into a FlagType? carrying
                // the new value.
                flag.SynchronizeDrawing(e.NewValue as FlagType?);
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is Flag flag)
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

            // Width and Height are NaN unless set, and the image then gets NaN too, which leaves
            // its size to layout.
            _image.Width = Width;
            _image.Height = Height;
        }
    }
}
