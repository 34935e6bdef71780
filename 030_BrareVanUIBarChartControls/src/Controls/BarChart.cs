using BrareVan.UI.Aurora.Controls.Shared;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Extensions;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.UI.BarChart.Controls.Controls
{
    /// <summary>
    /// The <c>BarChart</c> provides a visualization of up to seven data columns. All data columns can hold multiple series with customizable labels and segment definitions. This control is designed to display stacked barcharts, where each series in the chart is distinctly colored, separated and can represent a different aspect or category within the data set.
    /// </summary>
    /// <example>
    /// The following example demonstrates how to create a simple bar chart with one series and one column. The bar chart defines segments for a dark background and for a series display granted number of days.
    /// <code>
    /// <![CDATA[
    /// <controls:BarChart>
    ///     <controls:BarChart.SegmentsDefinitions>
    ///         <definitions:ColumnSegmentDefinition />
    ///         <definitions:SeriesSegmentDefinition SegmentId="Series1"/>
    ///     </controls:BarChart.SegmentsDefinitions>
    ///     <controls:BarChart.DataPayload>
    ///         <payload:BarChartPayload MaxValue="10" Timemark="Hours">
    ///             <payload:ColumnSeries Identifier="Series1">
    ///                 <payload:ColumnData Column="Column1" Value="4"/>
    ///             </payload:ColumnSeries>
    ///         </payload:BarChartPayload>
    ///     </controls:BarChart.DataPayload>
    /// </controls:BarChart>   
    /// ]]>
    /// </code>
    /// </example>
    public class BarChart : Control, ICornerRadius
    {
        /// <summary>
        /// Gets or sets the corner radius of the entire <c>BarChart</c> control, defining the roundness of its corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(BarChart),
                new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Gets or sets the <c>BarChartPayload</c> object, which contains the series data to be displayed by the <c>BarChart</c>.
        /// </summary>
        public static readonly DependencyProperty DataPayloadProperty =
            DependencyProperty.Register("DataPayload", typeof(BarChartPayload), typeof(BarChart), new PropertyMetadata(OnDataPayloadUpdated));

        /// <summary>
        /// The key stays private so only this control can set ColumnsData; outside code gets the
        /// read-only property.
        /// </summary>
        private static readonly DependencyPropertyKey ColumnsDataPropertyKey =
            DependencyProperty.RegisterReadOnly("ColumnsData", typeof(SevenColumns), typeof(BarChart), new PropertyMetadata());

        /// <summary>
        /// Identifies the <see cref="ColumnsDataProperty"/> dependency property.
        /// This property is read-only.
        /// </summary>
        public static readonly DependencyProperty ColumnsDataProperty = ColumnsDataPropertyKey.DependencyProperty;

        /// <summary>
        /// Occurs when an exception is thrown during data processing inside the <c>BarChart</c> control.
        /// This event route strategy is bubble.
        /// </summary>
        public static readonly RoutedEvent BarChartErrorEvent =
            EventManager.RegisterRoutedEvent("BarChartError", RoutingStrategy.Bubble, typeof(EventHandler<BarChartErrorArgs>), typeof(BarChart));

        /// <summary>
        /// Occurs when an exception is thrown during data processing inside the <c>BarChart</c> control.
        /// This event route strategy is bubble.
        /// </summary>
        public event EventHandler<BarChartErrorArgs> OnBarChartError
        {
            // Handlers attach to the bubbling routed event, so a parent element can also catch
            // errors from this chart.
            add { AddHandler(BarChartErrorEvent, value); }
            remove { RemoveHandler(BarChartErrorEvent, value); }
        }


        /// <summary>
        /// Gets or sets the <c>BarChartPayload</c> object, which contains the series data to be displayed by the <c>BarChart</c>.
        /// </summary>
        public BarChartPayload DataPayload
        {
            get { return (BarChartPayload)GetValue(DataPayloadProperty); }
            set { SetValue(DataPayloadProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>BarChartHeader</c> for the <c>BarChart</c> control, which provides information about the chart.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(BarChartHeader), typeof(BarChart), new PropertyMetadata(null));

        /// <summary>
        /// Header whose command runs on Enter or Space, handled in OnKeyDown.
        /// </summary>
        public BarChartHeader Header
        {
            get { return (BarChartHeader)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text used for the average lines, which designate the thresholds for the visibility of each series on columns.
        /// </summary>
        public static readonly DependencyProperty AvgLineLabelProperty =
            DependencyProperty.Register("AvgLineLabel", typeof(string), typeof(BarChart), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Text shown beside the average lines.
        /// </summary>
        public string AvgLineLabel
        {
            get { return (string)GetValue(AvgLineLabelProperty); }
            set { SetValue(AvgLineLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>String</c> used for the minimum value segment of the <c>BarChart</c> control. If not provided nothing is shown.
        /// </summary>
        public static readonly DependencyProperty MinValueLabelProperty =
            DependencyProperty.Register("MinValueLabel", typeof(string), typeof(BarChart), new PropertyMetadata(string.Empty));

        public string MinValueLabel
        {
            get { return (string)GetValue(MinValueLabelProperty); }
            set { SetValue(MinValueLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>String</c> used for the maximum value segment of the <c>BarChart</c> control. If not provided nothing is shown.
        /// </summary>
        public static readonly DependencyProperty MaxValueLabelProperty =
            DependencyProperty.Register("MaxValueLabel", typeof(string), typeof(BarChart), new PropertyMetadata(string.Empty));

        public string MaxValueLabel
        {
            get { return (string)GetValue(MaxValueLabelProperty); }
            set { SetValue(MaxValueLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets a list of <c>SegmentDefinition</c> items, which dictate the appearance of the data segments in the <c>BarChart</c> control.
        /// </summary>
        public static readonly DependencyProperty SegmentsDefinitionsProperty =
            DependencyProperty.Register("SegmentsDefinitions", typeof(ListOfSegmentDefinitions), typeof(BarChart), new PropertyMetadata(null));

        public ListOfSegmentDefinitions SegmentsDefinitions
        {
            get { return (ListOfSegmentDefinitions)GetValue(SegmentsDefinitionsProperty); }
            set { SetValue(SegmentsDefinitionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a list of <c>ColumnLabel</c> which specifies the label to be displayed for each column within the <c>BarChart</c> control.
        /// </summary>
        public static readonly DependencyProperty ColumnLabelsProperty =
            DependencyProperty.Register("ColumnLabels", typeof(ListOfColumnLabel), typeof(BarChart), new PropertyMetadata(null));

        public ListOfColumnLabel ColumnLabels
        {
            get { return (ListOfColumnLabel)GetValue(ColumnLabelsProperty); }
            set { SetValue(ColumnLabelsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the empty space segments within the <c>BarChart</c> control.
        /// </summary>
        public static readonly DependencyProperty EmptySpaceSegmentColorProperty =
            DependencyProperty.Register("EmptySpaceSegmentColor", typeof(System.Windows.Media.Brush), typeof(BarChart), new PropertyMetadata());

        public System.Windows.Media.Brush EmptySpaceSegmentColor
        {
            get { return (System.Windows.Media.Brush)GetValue(EmptySpaceSegmentColorProperty); }
            set { SetValue(EmptySpaceSegmentColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the empty space segments are visible within the <c>BarChart</c> control.
        /// </summary>
        public static readonly DependencyProperty IsEmptySpaceSegmentVisibleProperty =
            DependencyProperty.Register("IsEmptySpaceSegmentVisible", typeof(bool), typeof(BarChart), new PropertyMetadata());

        public bool IsEmptySpaceSegmentVisible
        {
            get { return (bool)GetValue(IsEmptySpaceSegmentVisibleProperty); }
            set { SetValue(IsEmptySpaceSegmentVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the average bottom threshold percentage.
        /// </summary>
        public static readonly DependencyProperty AvgBottomThreasholdPercentProperty =
            DependencyProperty.Register("AvgBottomThreasholdPercent", typeof(double), typeof(BarChart), new PropertyMetadata(10d));

        /// <summary>
        /// The default 10 marks the bottom threshold at 10 percent of the maximum.
        /// </summary>
        public double AvgBottomThreasholdPercent
        {
            get { return (double)GetValue(AvgBottomThreasholdPercentProperty); }
            set { SetValue(AvgBottomThreasholdPercentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the average top threshold percentage.
        /// </summary>
        public static readonly DependencyProperty AvgTopThreasholdPercentProperty =
            DependencyProperty.Register("AvgTopThreasholdPercent", typeof(double), typeof(BarChart), new PropertyMetadata(90d));

        /// <summary>
        /// The default 90 marks the top threshold at 90 percent of the maximum.
        /// </summary>
        public double AvgTopThreasholdPercent
        {
            get { return (double)GetValue(AvgTopThreasholdPercentProperty); }
            set { SetValue(AvgTopThreasholdPercentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the columns's height of the chart in pixels.
        /// </summary>
        public static readonly DependencyProperty ColumnsHeightProperty =
            DependencyProperty.Register("ColumnsHeight", typeof(double), typeof(BarChart), new PropertyMetadata(140d, OnDataPayloadUpdated));

        /// <summary>
        /// Changing the height rebuilds ColumnsData through the same callback as DataPayload, since
        /// the column layout depends on it.
        /// </summary>
        public double ColumnsHeight
        {
            get { return (double)GetValue(ColumnsHeightProperty); }
            set { SetValue(ColumnsHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the corner radius of the control.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets the data for the seven columns.
        /// </summary>
        public SevenColumns ColumnsData
        {
            get { return (SevenColumns)GetValue(ColumnsDataProperty); }
        }

        /// <summary>
        /// Points the default style key at this type so the theme's BarChart style is applied.
        /// </summary>
        static BarChart()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarChart), new FrameworkPropertyMetadata(typeof(BarChart)));
        }

        /// <summary>
        /// Each instance gets its own collections; a shared default in the metadata would be used
        /// by every chart.
        /// </summary>
        public BarChart()
        {
            SegmentsDefinitions = new ListOfSegmentDefinitions();
            ColumnLabels = new ListOfColumnLabel();
        }

        /// <summary>
        /// Supplies an automation peer so accessibility tools can see the chart.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new Aurora.Controls.Accessibility.GenericAutomationPeer(this);
        }

        /// <summary>
        /// Enter or Space runs the header command, as a button press would.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Skips keys already handled by the base or another handler, and auto-repeat, so
            // holding the key runs the command only once.
            if (e.Handled || e.IsRepeat || (e.Key != Key.Enter && e.Key != Key.Space))
            {
                return;
            }

            var command = Header?.HeaderCommand;
            if (command == null)
            {
                return;
            }

            // The parameter is read from the same Header the command came from.
            var commandParameter = Header.HeaderCommandParameter;
            if (!command.CanExecute(commandParameter))
            {
                return;
            }

            command.Execute(commandParameter);
            // The key is only marked handled once the command has run, so keys it could not run
            // for keep routing.
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds ColumnsData when the payload or ColumnsHeight changes; an invalid or absent
        /// payload leaves the last ColumnsData in place.
        /// </summary>
        private static void OnDataPayloadUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not BarChart barChart || !IsValidBarChart(barChart))
            {
                return;
            }

            // Errors met while building the columns go back through this chart's error event with
            // the item involved.
            barChart.SetValue(ColumnsDataPropertyKey, barChart.DataPayload.ToSevenColumns(OnError));
            void OnError(string error, object item) => RaiseError(barChart, item, error);
        }

        /// <summary>
        /// Returns false when there is no payload or no series list, and reports an error when a
        /// maximum of zero or less is given together with series data.
        /// </summary>
        private static bool IsValidBarChart(BarChart barChart)
        {
            var payload = barChart?.DataPayload;
            if (payload?.Series == null)
            {
                return false;
            }

            // An empty series list is accepted with any maximum, since there is nothing to scale.
            if (payload.MaxValue <= 0 && payload.Series is { Count: > 0 })
            {
                RaiseError(barChart, barChart.DataPayload,
                    $"{nameof(barChart.DataPayload)}.MaxValue cannot be less or equal then zero if there are any data provided");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Errors raised before the control has loaded are dropped, so a payload set in markup
        /// before loading reports nothing.
        /// </summary>
        private static void RaiseError(BarChart barChart, object item, string error)
        {
            if (barChart.IsLoaded)
            {
                barChart.RaiseEvent(new BarChartErrorArgs(BarChartErrorEvent, barChart, item, error));
            }
        }
    }
}
