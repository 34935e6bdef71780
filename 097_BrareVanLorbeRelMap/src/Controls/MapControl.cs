/*
 * Places item containers on a zoomable, pannable map and keeps them at a constant on-screen size.
 * Each item's Mercator coordinates are converted to canvas positions, and every pin is
 * counter-scaled by the inverse of the content scale. The template part ZoomPanWrapper supplies
 * the zoom engine; once its own template is applied, changes to the host's scale or offsets
 * recompute VisibleBoundary, pin scales and the step-zoom flags. Zoom and pan operations reach
 * outside callers as delegates assigned onto the MapControls object, and all but the deferral
 * delegate run through Dispatcher.Invoke. Almost every operation dereferences MapConfiguration
 * with the null-forgiving operator, so it must be set before pins are laid out or the map is
 * zoomed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Map.Controls.Enums;
using BrareVan.LorbeRel.Map.Controls.Models;
using BrareVan.LorbeRel.Map.Services;
using LorbeRel.Core.Models.Geo;

namespace BrareVan.LorbeRel.Map.Controls
{
    /// <summary>
    /// Resizable map with pins that support pan and zoom.
    /// </summary>
    internal class MapControl : ItemsControl
    {
        /// <summary>
        /// Map container's height when Map state is Collapsed.
        /// </summary>
        public const double CollapsedHeight = 300;

        /// <summary>
        /// Map container's height when Map state is Expanded.
        /// </summary>
        public const double ExpandedHeight = 482;

        /// <summary>
        /// Template part looked up in OnApplyTemplate; if it is absent or not a ZoomPanControl, the
        /// field stays null and every zoom and pan call becomes a no-op.
        /// </summary>
        private const string ZoomPanWrapperName = "ZoomPanWrapper";
        /// <summary>
        /// Heights within half a pixel of the target count as reached. For example, 481.7 against
        /// 482 passes, while 481.4 does not.
        /// </summary>
        private const double HeightCompareTolerance = 0.5;

        /// <summary>
        /// Null until the template is applied or when the part is missing, so every use is
        /// null-conditional or guarded.
        /// </summary>
        private ZoomPanControl? _zoomPanControl;

        /// <summary>
        /// A single slot: a new request replaces an earlier one that has not fired yet.
        /// </summary>
        private Action? _pendingAfterViewportSizeChange;

        /// <summary>
        /// A change recomputes PanningPlaneWidth through UpdatePanningPlaneWidth.
        /// </summary>
        public static readonly DependencyProperty MapConfigurationProperty = DependencyProperty.Register(
            nameof(MapConfiguration),
            typeof(MapConfiguration),
            typeof(MapControl),
            new PropertyMetadata(default(MapConfiguration), MapConfigurationPropertyChangedCallback));

        public static readonly DependencyProperty MousePosXProperty = DependencyProperty.Register(
            nameof(MousePosX),
            typeof(double),
            typeof(MapControl),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty MousePosYProperty = DependencyProperty.Register(
            nameof(MousePosY),
            typeof(double),
            typeof(MapControl),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty CurrentScaleProperty = DependencyProperty.Register(
            nameof(CurrentScale),
            typeof(double),
            typeof(MapControl),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Written by AdjustVisibleBoundary in content coordinates, meaning the host's offsets plus
        /// its viewport size.
        /// </summary>
        public static readonly DependencyProperty VisibleBoundaryProperty = DependencyProperty.Register(
            nameof(VisibleBoundary),
            typeof(Rect),
            typeof(MapControl),
            new PropertyMetadata(default(Rect)));

        public static readonly DependencyProperty IsManipulationByMouseEnabledProperty = DependencyProperty.Register(
            nameof(IsManipulationByMouseEnabled),
            typeof(bool),
            typeof(MapControl),
            new PropertyMetadata(false));

        public static readonly DependencyProperty MapImageProperty = DependencyProperty.Register(
            nameof(MapImage),
            typeof(ImageSource),
            typeof(MapControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Each new value gets this control's zoom and pan delegates assigned onto it by the change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty MapControlsProperty = DependencyProperty.Register(
            nameof(MapControls),
            typeof(MapControls),
            typeof(MapControl),
            new PropertyMetadata(null, MapControlsPropertyChangedCallback));

        /// <summary>
        /// Used only by OffsetPoint in Collapsed state; it is given in screen pixels and divided by
        /// the content scale.
        /// </summary>
        public static readonly DependencyProperty PinOffsetFromTheRightInPixelsProperty =
            DependencyProperty.Register(
                nameof(PinOffsetFromTheRightInPixels),
                typeof(double),
                typeof(MapControl),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty LoggerProperty = DependencyProperty.Register(
            nameof(Logger),
            typeof(ILogger),
            typeof(MapControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Chooses the target height for deferred actions and whether OffsetPoint adds the
        /// right-edge shift.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            nameof(State),
            typeof(MapState),
            typeof(MapControl),
            new PropertyMetadata(MapState.Collapsed));

        /// <summary>
        /// PanningPlaneWidth is MapWidth times this value, so the default of 1 makes the plane
        /// exactly as wide as the map.
        /// </summary>
        public static readonly DependencyProperty PanningPlaneWidthMultiplierProperty = DependencyProperty.Register(
            nameof(PanningPlaneWidthMultiplier),
            typeof(double),
            typeof(MapControl),
            new PropertyMetadata(1.0, PanningPlaneWidthModifierPropertyChangedCallback));

        /// <summary>
        /// Derived value, set only through UpdatePanningPlaneWidth.
        /// </summary>
        internal static readonly DependencyProperty PanningPlaneWidthProperty =
            DependencyProperty.Register(
                nameof(PanningPlaneWidth),
                typeof(double),
                typeof(MapControl),
                new PropertyMetadata(0.0));

        /// <summary>
        /// These defaults hold until UpdateCanStepZoom first runs after a scale change or a step
        /// zoom.
        /// </summary>
        public static readonly DependencyProperty CanStepZoomInProperty = DependencyProperty.Register(
            nameof(CanStepZoomIn),
            typeof(bool),
            typeof(MapControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty CanStepZoomOutProperty = DependencyProperty.Register(
            nameof(CanStepZoomOut),
            typeof(bool),
            typeof(MapControl),
            new PropertyMetadata(false));

        static MapControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MapControl), new FrameworkPropertyMetadata(typeof(MapControl)));
        }

        private enum ZoomDirection
        {
            Out = -1,
            In = 1,
        }

        public double PanningPlaneWidthMultiplier
        {
            get => (double)GetValue(PanningPlaneWidthMultiplierProperty);
            set => SetValue(PanningPlaneWidthMultiplierProperty, value);
        }

        internal double PanningPlaneWidth
        {
            get => (double)GetValue(PanningPlaneWidthProperty);
            private set => SetValue(PanningPlaneWidthProperty, value);
        }

        public ILogger? Logger
        {
            get => (ILogger)GetValue(LoggerProperty);
            set => SetValue(LoggerProperty, value);
        }

        public MapConfiguration? MapConfiguration
        {
            get => (MapConfiguration)GetValue(MapConfigurationProperty);
            set => SetValue(MapConfigurationProperty, value);
        }

        public double MousePosX
        {
            get => (double)GetValue(MousePosXProperty);
            set => SetValue(MousePosXProperty, value);
        }

        public double MousePosY
        {
            get => (double)GetValue(MousePosYProperty);
            set => SetValue(MousePosYProperty, value);
        }

        public double CurrentScale
        {
            get => (double)GetValue(CurrentScaleProperty);
            set => SetValue(CurrentScaleProperty, value);
        }

        public Rect VisibleBoundary
        {
            get => (Rect)GetValue(VisibleBoundaryProperty);
            set => SetValue(VisibleBoundaryProperty, value);
        }

        public bool IsManipulationByMouseEnabled
        {
            get => (bool)GetValue(IsManipulationByMouseEnabledProperty);
            set => SetValue(IsManipulationByMouseEnabledProperty, value);
        }

        public MapControls? MapControls
        {
            get => (MapControls)GetValue(MapControlsProperty);
            set => SetValue(MapControlsProperty, value);
        }

        public ImageSource? MapImage
        {
            get => (ImageSource)GetValue(MapImageProperty);
            set => SetValue(MapImageProperty, value);
        }

        public MapState State
        {
            get => (MapState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public double PinOffsetFromTheRightInPixels
        {
            get => (double)GetValue(PinOffsetFromTheRightInPixelsProperty);
            set => SetValue(PinOffsetFromTheRightInPixelsProperty, value);
        }

        public bool CanStepZoomIn
        {
            get => (bool)GetValue(CanStepZoomInProperty);
            private set => SetValue(CanStepZoomInProperty, value);
        }

        public bool CanStepZoomOut
        {
            get => (bool)GetValue(CanStepZoomOutProperty);
            private set => SetValue(CanStepZoomOutProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _zoomPanControl = Template.FindName(ZoomPanWrapperName, this) as ZoomPanControl;

            // Removing before adding keeps a reapplied template from registering the handler
            // twice; the weak subscription does not keep this control alive.
            WeakEventManager<ItemContainerGenerator, EventArgs>.RemoveHandler(ItemContainerGenerator, "StatusChanged", ItemContainerGeneratorOnStatusChanged);
            WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(ItemContainerGenerator, "StatusChanged", ItemContainerGeneratorOnStatusChanged);

            if (_zoomPanControl != null)
            {
                // The ZoomPanHost is only available after the inner control's template is applied,
                // so host events are hooked from that event.
                WeakEventManager<ZoomPanControl, EventArgs>.RemoveHandler(_zoomPanControl, "TemplateApplied", OnZoomPanControlTemplateApplied);
                WeakEventManager<ZoomPanControl, EventArgs>.AddHandler(_zoomPanControl, "TemplateApplied", OnZoomPanControlTemplateApplied);

                WeakEventManager<ZoomPanControl, DoubleClickEventArgs>.RemoveHandler(_zoomPanControl, "DoubleClicked", OnZoomPanControlDoubleClicked);
                WeakEventManager<ZoomPanControl, DoubleClickEventArgs>.AddHandler(_zoomPanControl, "DoubleClicked", OnZoomPanControlDoubleClicked);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Items that are not already Pins are wrapped in a new Pin, which
            // ItemContainerGeneratorOnStatusChanged later positions.
            return new Pin();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is Pin;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new MapControlAutomationPeer(this);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // A size change alters the viewport, so the boundary is recomputed, and a deferred
            // action is checked against the new height.
            AdjustVisibleBoundary();
            TryInvokePendingViewportAction(sizeInfo.NewSize.Height);
            base.OnRenderSizeChanged(sizeInfo);
        }

        private void OnZoomPanControlTemplateApplied(object? sender, EventArgs e)
        {
            if (_zoomPanControl?.ZoomPanHost == null)
            {
                return;
            }

            // Remove-then-add again prevents duplicate handlers if the inner template is applied
            // more than once.
            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.RemoveHandler(_zoomPanControl.ZoomPanHost, "ContentScaleChanged", ZoomPanHosContentScaleChanged);
            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.AddHandler(_zoomPanControl.ZoomPanHost, "ContentScaleChanged", ZoomPanHosContentScaleChanged);

            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.RemoveHandler(_zoomPanControl.ZoomPanHost, "ContentOffsetXChanged", OnZoomPanHosContentHorizontalOffsetChanged);
            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.AddHandler(_zoomPanControl.ZoomPanHost, "ContentOffsetXChanged", OnZoomPanHosContentHorizontalOffsetChanged);
            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.RemoveHandler(_zoomPanControl.ZoomPanHost, "ContentOffsetYChanged", OnZoomPanHosContentVerticalOffsetChanged);
            WeakEventManager<SharpVectors.Runtime.ZoomPanControl, EventArgs>.AddHandler(_zoomPanControl.ZoomPanHost, "ContentOffsetYChanged", OnZoomPanHosContentVerticalOffsetChanged);
        }

        private void OnZoomPanControlDoubleClicked(object? sender, DoubleClickEventArgs e)
        {
            // A double click zooms one level in about the mouse position, and it is ignored once
            // the maximum scale is reached.
            if (!CanStepZoomIn)
            {
                return;
            }

            _zoomPanControl?.AnimatedZoomAboutPoint(GetStepZoomScale(ZoomDirection.In), e.MousePosition);
            RescalePins();
            UpdateCanStepZoom();
        }

        private void ItemContainerGeneratorOnStatusChanged(object? sender, System.EventArgs e)
        {
            // Containers can only be looked up once generation is complete, so intermediate
            // statuses are ignored.
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            foreach (var item in ItemContainerGenerator.Items)
            {
                // Items without coordinates, or without a Pin container, are skipped and left
                // unpositioned here.
                if (item is not ICoordinatesAware mercatorModel)
                {
                    continue;
                }

                if (ItemContainerGenerator.ContainerFromItem(item) is not Pin container)
                {
                    continue;
                }

                // The converted position is stored on the pin's X and Y and also applied as Canvas
                // attached properties, which are what actually place it.
                var position = CoordinateConverter.ConvertMercatorToCartesian(mercatorModel.Coordinates, this.MapConfiguration);

                container.X = position.X;
                container.Y = position.Y;

                Canvas.SetTop(container, position.Y);
                Canvas.SetLeft(container, position.X);
            }

            // Newly generated containers have no counter-scale yet, so one is applied now.
            RescalePins();
        }

        private void ZoomPanHosContentScaleChanged(object? sender, EventArgs e)
        {
            AdjustVisibleBoundary();
            RescalePins();
            UpdateCanStepZoom();
        }

        /// <summary>
        /// Keeps each pin at a constant on-screen size while zoom scales the underlying map content.
        /// </summary>
        private void RescalePins()
        {
            if (_zoomPanControl?.ZoomPanHost == null)
            {
                return;
            }

            // This is the inverse of the zoom. For example, a ContentScale of 2 gives each pin a
            // scale of 0.5, so the pin keeps the same size on screen.
            var scale = 1 / _zoomPanControl.ZoomPanHost.ContentScale;

            // Walks by index, and any index whose container has not been generated is skipped.
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is Pin pin)
                {
                    // Replaces any existing RenderTransform on the pin with a fresh
                    // ScaleTransform.
                    pin.RenderTransform = new ScaleTransform(scale, scale);
                }
            }
        }

        private void OnZoomPanHosContentVerticalOffsetChanged(object? sender, EventArgs e)
        {
            AdjustVisibleBoundary();
        }

        private void OnZoomPanHosContentHorizontalOffsetChanged(object? sender, EventArgs e)
        {
            AdjustVisibleBoundary();
        }

        private void AdjustVisibleBoundary()
        {
            if (_zoomPanControl?.ZoomPanHost == null)
            {
                return;
            }

            // For example, offsets (100, 50) with a 400×300 viewport give a rect from (100, 50) to
            // (500, 350).
            var offsetX = _zoomPanControl.ZoomPanHost.ContentOffsetX;
            var offsetY = _zoomPanControl.ZoomPanHost.ContentOffsetY;
            var width = _zoomPanControl.ZoomPanHost.ContentViewportWidth;
            var height = _zoomPanControl.ZoomPanHost.ContentViewportHeight;

            var visibleBoundary = new Rect(new Point(offsetX, offsetY), new Point(offsetX + width, offsetY + height));

            // SetCurrentValue updates the value without replacing any binding set on the property.
            SetCurrentValue(VisibleBoundaryProperty, visibleBoundary);
        }

        private void AssignInvocations()
        {
            // Hands the private zoom and pan methods to the shared MapControls object so callers
            // outside the control can drive the map; nothing is assigned while MapControls is null.
            if (MapControls == null)
            {
                return;
            }

            // Each of these ten delegates closes over this control, so the MapControls object
            // drives this instance.
            MapControls!.AnimatedPanToPoint = AnimatedPanToPoint;
            MapControls.ZoomToCenter = ZoomToCenter;
            MapControls.AnimatedZoomAndPanToPoint = AnimatedZoomAndPanToPoint;
            MapControls.AnimatedZoomIn = AnimatedZoomIn;
            MapControls.AnimatedZoomAboutPoint = AnimatedZoomAboutPoint;
            MapControls.AnimatedZoomToCenter = AnimatedZoomToCenter;
            MapControls.AnimatedResetToDefaultScale = AnimatedResetToDefaultScale;
            MapControls.StepZoomIn = StepZoomIn;
            MapControls.StepZoomOut = StepZoomOut;
            MapControls.InvokeAfterNextViewportSizeChange = InvokeAfterNextViewportSizeChange;
        }

        /// <summary>
        /// Defers the action until the map has rendered at its current target height.
        /// </summary>
        private void InvokeAfterNextViewportSizeChange(Action actionAfterNextViewportSizeChange)
        {
            // Replaces any earlier pending action that has not fired yet.
            _pendingAfterViewportSizeChange = actionAfterNextViewportSizeChange;

            // If the control is already at the target height, the action runs immediately;
            // otherwise OnRenderSizeChanged runs it once the height matches.
            TryInvokePendingViewportAction(ActualHeight);
        }

        private void TryInvokePendingViewportAction(double height)
        {
            if (_pendingAfterViewportSizeChange == null || !IsAtTargetHeight(height))
            {
                return;
            }

            // The slot is cleared before the call, so an action that schedules another one does
            // not have that new request erased.
            var action = _pendingAfterViewportSizeChange;

            _pendingAfterViewportSizeChange = null;

            action();
        }

        private bool IsAtTargetHeight(double height)
        {
            // For example, in Collapsed state the target is 300, so the pending action waits until
            // the rendered height is between 299.5 and 300.5.
            var targetHeight = State == MapState.Expanded ? ExpandedHeight : CollapsedHeight;

            return Math.Abs(height - targetHeight) < HeightCompareTolerance;
        }

        private void StepZoomIn()
        {
            // Runs synchronously on the control's dispatcher thread, and the flag is read there
            // rather than on the caller's thread.
            Dispatcher.Invoke(() =>
            {
                if (!CanStepZoomIn)
                {
                    return;
                }

                ApplyStepZoom(ZoomDirection.In);
            });
        }

        private void StepZoomOut()
        {
            Dispatcher.Invoke(() =>
            {
                if (!CanStepZoomOut)
                {
                    return;
                }

                ApplyStepZoom(ZoomDirection.Out);
            });
        }

        private void ApplyStepZoom(ZoomDirection direction)
        {
            // Scale changes also raise ContentScaleChanged, which repeats the pin rescale and the
            // flag update.
            _zoomPanControl?.AnimatedZoomToCenter(GetStepZoomScale(direction));
            RescalePins();
            UpdateCanStepZoom();
        }

        /// <summary>
        /// Returns the adjacent scale level in the given direction, clamped to the level bounds.
        /// </summary>
        private double GetStepZoomScale(ZoomDirection direction)
        {
            // Without a host there is no current scale, so the default scale is returned.
            if (_zoomPanControl?.ZoomPanHost == null)
            {
                return this.MapConfiguration!.DefaultScale;
            }

            var currentScale = _zoomPanControl.ZoomPanHost.ContentScale;

            // ScaleLevels must be non-empty, because both fallbacks index it before the search
            // runs, and it must be ascending for the results to be the adjacent levels. For
            // example, with levels [1, 2, 4] and a current scale of 2, Out gives 1 and In gives 4.
            // At a current scale of 4, In finds no larger level and falls back to the last level,
            // 4, so the scale stays the same.
            return direction switch
            {
                ZoomDirection.Out => this.MapConfiguration!.ScaleLevels
                    .LastOrDefault(x => x < currentScale, this.MapConfiguration.ScaleLevels[0]),
                ZoomDirection.In => this.MapConfiguration!.ScaleLevels
                    .FirstOrDefault(x => x > currentScale, this.MapConfiguration.ScaleLevels[^1]),
                _ => currentScale,
            };
        }

        private void UpdateCanStepZoom()
        {
            if (_zoomPanControl?.ZoomPanHost == null)
            {
                return;
            }

            // The flags compare against MinScale and MaxScale, not against the first and last
            // entries of ScaleLevels.
            CanStepZoomIn = _zoomPanControl.ZoomPanHost.ContentScale < this.MapConfiguration!.MaxScale;
            CanStepZoomOut = _zoomPanControl.ZoomPanHost.ContentScale > this.MapConfiguration.MinScale;
        }

        private void AnimatedPanToPoint(global::LorbeRel.Core.Models.Geo.Coordinates coordinates)
        {
            Dispatcher.Invoke(() =>
            {
                // The geographic point is converted to map space and then shifted by OffsetPoint
                // before panning.
                var point = CoordinateConverter.ConvertMercatorToCartesian(coordinates, this.MapConfiguration!);

                _zoomPanControl?.AnimatedPanToPoint(OffsetPoint(point));
                RescalePins();
            });
        }

        private void ZoomToCenter(double newScale)
        {
            Dispatcher.Invoke(() =>
            {
                // Unlike the other operations, this zoom is not animated.
                _zoomPanControl?.ZoomToCenter(newScale);
                RescalePins();
            });
        }

        private void AnimatedResetToDefaultScale()
        {
            Dispatcher.Invoke(() =>
            {
                _zoomPanControl?.AnimatedZoomToCenter(this.MapConfiguration!.DefaultScale);
                RescalePins();
            });
        }

        private void AnimatedZoomAndPanToPoint(global::LorbeRel.Core.Models.Geo.Coordinates coordinates)
        {
            Dispatcher.Invoke(() =>
            {
                var point = CoordinateConverter.ConvertMercatorToCartesian(coordinates, this.MapConfiguration!);

                // The pan and the zoom are started one after the other within the same dispatcher
                // call.
                _zoomPanControl?.AnimatedPanToPoint(OffsetPoint(point));
                _zoomPanControl?.AnimatedZoomToCenter(GetZoomedInScale());
                RescalePins();
            });
        }

        private void AnimatedZoomIn()
        {
            Dispatcher.Invoke(() =>
            {
                // Zooms to a fixed level, DefaultScale plus ScaleIncrement, whatever the current
                // scale is.
                _zoomPanControl?.AnimatedZoomToCenter(GetZoomedInScale());
                RescalePins();
            });
        }

        private Point OffsetPoint(Point point)
        {
            // The map sits centred inside the wider panning plane, so map X is shifted by half the
            // extra width.
            point.X += GetPanningPlaneOffset();

            // When expanded, the point is panned to the viewport centre without any right-edge
            // shift.
            if (State == MapState.Expanded)
            {
                return point;
            }

            // If there is no host, the viewport width is estimated as MapWidth divided by
            // DefaultScale.
            var viewportWidth = _zoomPanControl?.ZoomPanHost?.ContentViewportWidth
                ?? (this.MapConfiguration!.MapWidth / this.MapConfiguration.DefaultScale);

            var scale = _zoomPanControl?.ZoomPanHost?.ContentScale ?? this.MapConfiguration!.DefaultScale;

            // Offset by the pin's viewport distance from the right edge so the pin lands
            // PinOffsetFromTheRightInPixels from the right edge in the visible viewport.
            var pinViewportDistanceFromRight = (viewportWidth / 2) - (PinOffsetFromTheRightInPixels / scale);

            // For example, with a viewport 800 units wide, an offset of 100 px and a scale of 2,
            // the shift is 400 − 50 = 350. Centring on the shifted point leaves the pin 50 content
            // units, or 100 px, from the right edge.
            point.X -= pinViewportDistanceFromRight;

            return point;
        }

        private double GetZoomedInScale()
        {
            // For example, a DefaultScale of 1 with a ScaleIncrement of 0.5 gives 1.5.
            return this.MapConfiguration!.DefaultScale + this.MapConfiguration.ScaleIncrement;
        }

        private void AnimatedZoomAboutPoint(double newScale, global::LorbeRel.Core.Models.Geo.Coordinates coordinates)
        {
            Dispatcher.Invoke(() =>
            {
                var point = CoordinateConverter.ConvertMercatorToCartesian(coordinates, this.MapConfiguration!);

                // Here the converted point goes to the zoom control as is, without OffsetPoint.
                _zoomPanControl?.AnimatedZoomAboutPoint(newScale, point);
                RescalePins();
            });
        }

        private void AnimatedZoomToCenter(double newScale)
        {
            Dispatcher.Invoke(() =>
            {
                _zoomPanControl?.AnimatedZoomToCenter(newScale);
                RescalePins();
            });
        }

        private double GetPanningPlaneOffset()
        {
            // For example, a MapWidth of 1000 with a multiplier of 3 gives a plane 3000 wide and
            // an offset of 1000.
            return (PanningPlaneWidth - this.MapConfiguration!.MapWidth) / 2;
        }

        private void UpdatePanningPlaneWidth()
        {
            // Requires MapConfiguration to be set; it is called whenever either the configuration
            // or the multiplier changes.
            SetCurrentValue(PanningPlaneWidthProperty, this.MapConfiguration!.MapWidth * PanningPlaneWidthMultiplier);
        }

        private static void MapControlsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapControl mapControl)
            {
                // Reassigns the delegates onto the new MapControls value; a null value assigns
                // nothing.
                mapControl.AssignInvocations();
            }
        }

        private static void MapConfigurationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapControl mapControl)
            {
                mapControl.UpdatePanningPlaneWidth();
            }
        }

        private static void PanningPlaneWidthModifierPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapControl mapControl)
            {
                mapControl.UpdatePanningPlaneWidth();
            }
        }
    }

    /// <summary>
    /// Reports the map as a Text element and returns null from GetChildrenCore, so the peer itself
    /// supplies no automation children.
    /// </summary>
    internal class MapControlAutomationPeer : FrameworkElementAutomationPeer
    {
        public MapControlAutomationPeer(MapControl owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Text;
        }

        protected override List<AutomationPeer>? GetChildrenCore()
        {
            return null;
        }
    }
}
