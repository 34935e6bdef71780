/*
 * Turns a column payload into a list of stacked segments for the template to draw. A change to
 * DataPayload, MaxDataValue, MinSegmentHeight or SegmentSpacing, or a height change, reruns
 * OnDataPayloadUpdated. That method first validates the column, then passes the series count,
 * MaxSegments, minimum segment height, vertical spacing, ActualHeight, the payload's MaxValue and
 * the series to BarChartColumnHelpers.GenerateSegmentsList. The result goes into the read-only
 * Segments property and the outcome into IsValid; both can be written only through their private
 * keys. Problems are raised as BarChartErrorArgs on BarChart.BarChartErrorEvent, but only while
 * the control is loaded.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Helpers;

public class BarChartColumn : Control
{
    public static readonly DependencyProperty DataPayloadProperty;
    public static readonly DependencyProperty MaxDataValueProperty;

    /// <summary>
    /// Smallest segment height passed to generation. It defaults to 8, and a value of zero or less
    /// rejects the column.
    /// </summary>
    public static readonly DependencyProperty MinSegmentHeightProperty;

    /// <summary>
    /// Only Top plus Bottom is used, as the combined vertical gap passed to segment generation.
    /// </summary>
    public static readonly DependencyProperty SegmentSpacingProperty;

    /// <summary>
    /// These two have no change callback and take no part in segment generation here; they only
    /// hold values.
    /// </summary>
    public static readonly DependencyProperty EmptySpaceSegmentColorProperty;

    public static readonly DependencyProperty IsEmptySpaceSegmentVisibleProperty;

    /// <summary>
    /// Definitions and labels are stored for bindings only; nothing in this class reads them.
    /// </summary>
    public static readonly DependencyProperty SegmentsDefinitionsProperty;

    public static readonly DependencyProperty ColumnLabelsProperty;

    /// <summary>
    /// Read-only with a default of 5, and never set in this class, so generation always receives 5
    /// unless metadata elsewhere changes it.
    /// </summary>
    private static readonly DependencyPropertyKey MaxSegmentsPropertyKey;
    public static readonly DependencyProperty     MaxSegmentsProperty;
    /// <summary>
    /// Segments and IsValid are written only through these private keys, so outside code can read
    /// them but not set them.
    /// </summary>
    private static readonly DependencyPropertyKey SegmentsPropertyKey;
    public static readonly DependencyProperty     SegmentsProperty;
    private static readonly DependencyPropertyKey IsValidPropertyKey;

    public static readonly DependencyProperty IsValidProperty;

    static BarChartColumn()
    {
        DataPayloadProperty = DependencyProperty.Register(
            nameof(DataPayload),
            typeof(ColumnPayload),
            typeof(BarChartColumn),
            new PropertyMetadata(OnDataPayloadUpdated));

        MaxDataValueProperty = DependencyProperty.Register(
            nameof(MaxDataValue),
            typeof(double),
            typeof(BarChartColumn),
            new PropertyMetadata(0.0, OnDataPayloadUpdated));

        MinSegmentHeightProperty = DependencyProperty.Register(
            nameof(MinSegmentHeight),
            typeof(double),
            typeof(BarChartColumn),
            new PropertyMetadata(8.0, OnDataPayloadUpdated));

        SegmentSpacingProperty = DependencyProperty.Register(
            nameof(SegmentSpacing),
            typeof(Thickness),
            typeof(BarChartColumn),
            new PropertyMetadata(OnDataPayloadUpdated));

        EmptySpaceSegmentColorProperty = DependencyProperty.Register(
            nameof(EmptySpaceSegmentColor),
            typeof(Brush),
            typeof(BarChartColumn),
            new PropertyMetadata()
        );

        IsEmptySpaceSegmentVisibleProperty = DependencyProperty.Register(
            nameof(IsEmptySpaceSegmentVisible),
            typeof(bool),
            typeof(BarChartColumn),
            new PropertyMetadata()
        );

        SegmentsDefinitionsProperty = DependencyProperty.Register(
            nameof(SegmentsDefinitions),
            typeof(ListOfSegmentDefinitions),
            typeof(BarChartColumn),
            new PropertyMetadata(default(ListOfSegmentDefinitions))
        );

        ColumnLabelsProperty = DependencyProperty.Register(
            nameof(ColumnLabels),
            typeof(ListOfColumnLabel),
            typeof(BarChartColumn),
            new PropertyMetadata(default(ListOfColumnLabel))
        );

        MaxSegmentsPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(MaxSegments),
            typeof(int),
            typeof(BarChartColumn),
            new PropertyMetadata(5)
        );

        MaxSegmentsProperty = MaxSegmentsPropertyKey.DependencyProperty;

        SegmentsPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Segments),
            typeof(IEnumerable<BarChartSegment>),
            typeof(BarChartColumn),
            new PropertyMetadata()
        );

        SegmentsProperty = SegmentsPropertyKey.DependencyProperty;
        // IsValid starts as true, so a column that has never been computed counts as valid.
        IsValidPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsValid),
            typeof(bool),
            typeof(BarChartColumn),
            new PropertyMetadata(defaultValue: true)
        );

        IsValidProperty = IsValidPropertyKey.DependencyProperty;

        DefaultStyleKeyProperty.OverrideMetadata(typeof(BarChartColumn), new FrameworkPropertyMetadata(typeof(BarChartColumn)));
    }

    public int MaxSegments => (int)this.GetValue(MaxSegmentsProperty);
    public bool IsValid => (bool)this.GetValue(IsValidProperty);

    public IEnumerable<BarChartSegment> Segments => (IEnumerable<BarChartSegment>)this.GetValue(SegmentsProperty);

    public ListOfSegmentDefinitions SegmentsDefinitions
    {
        get => (ListOfSegmentDefinitions)this.GetValue(SegmentsDefinitionsProperty);
        set => this.SetValue(SegmentsDefinitionsProperty, value);
    }

    public ColumnPayload DataPayload
    {
        get => (ColumnPayload)this.GetValue(DataPayloadProperty);
        set => this.SetValue(DataPayloadProperty, value);
    }

    public double MaxDataValue
    {
        get => (double)this.GetValue(MaxDataValueProperty);
        set => this.SetValue(MaxDataValueProperty, value);
    }

    public double MinSegmentHeight
    {
        get => (double)this.GetValue(MinSegmentHeightProperty);
        set => this.SetValue(MinSegmentHeightProperty, value);
    }

    public Thickness SegmentSpacing
    {
        get => (Thickness)this.GetValue(SegmentSpacingProperty);
        set => this.SetValue(SegmentSpacingProperty, value);
    }

    public Brush EmptySpaceSegmentColor
    {
        get => (Brush)this.GetValue(EmptySpaceSegmentColorProperty);
        set => this.SetValue(EmptySpaceSegmentColorProperty, value);
    }

    public bool IsEmptySpaceSegmentVisible
    {
        get => (bool)this.GetValue(IsEmptySpaceSegmentVisibleProperty);
        set => this.SetValue(IsEmptySpaceSegmentVisibleProperty, value);
    }

    public ListOfColumnLabel? ColumnLabels
    {
        get => (ListOfColumnLabel)this.GetValue(ColumnLabelsProperty);
        set => this.SetValue(ColumnLabelsProperty, value);
    }

    /// <summary>
    /// Only a height change regenerates segments, because ActualHeight is the only size value used.
    /// Default event args are passed since the callback ignores them.
    /// </summary>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);

        if (sizeInfo.HeightChanged)
        {
            OnDataPayloadUpdated(this, default);
        }
    }

    /// <summary>
    /// If the column is invalid, Segments is cleared and IsValid is false unless there is simply nothing to draw.
    /// </summary>
    private static void OnDataPayloadUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The type check covers a callback on another object type. For a column that fails
        // validation, Segments is replaced with an empty sequence.
        if (d is not BarChartColumn barChartColumn || !IsValidBarChartColumn(barChartColumn))
        {
            if (d is BarChartColumn invalidColumn)
            {
                invalidColumn.SetValue(SegmentsPropertyKey, Enumerable.Empty<BarChartSegment>());
                // IsValid stays true when there is no payload or the series count is zero, and
                // turns false for every other failure. A null Series list does not count as empty
                // here, because the lifted comparison null <= 0 is false.
                invalidColumn.SetValue(IsValidPropertyKey, invalidColumn.DataPayload == null || invalidColumn.DataPayload.Series?.Count <= 0);
            }

            return;
        }

        // IsValid is set to true before generation because the error callback below can set it
        // back to false during the same call.
        barChartColumn.SetValue(IsValidPropertyKey, true);

        // The vertical spacing is Top + Bottom; for example, a Thickness with 2 top and 3 bottom
        // passes 5.
        barChartColumn.SetValue(
            SegmentsPropertyKey,
            BarChartColumnHelpers.GenerateSegmentsList(
                barChartColumn.DataPayload.Series?.Count ?? 0,
                barChartColumn.MaxSegments,
                barChartColumn.MinSegmentHeight,
                barChartColumn.SegmentSpacing.Top + barChartColumn.SegmentSpacing.Bottom,
                barChartColumn.ActualHeight,
                barChartColumn.DataPayload.MaxValue,
                barChartColumn.DataPayload.Series,
                (error, item) =>
                {
                    // Generation reports per-item problems here. The column is marked invalid and
                    // the error is raised, but whatever list generation returns is still stored in
                    // Segments.
                    barChartColumn.SetValue(IsValidPropertyKey, false);
                    RaiseError(barChartColumn, item, error);
                }));
    }

    /// <summary>
    /// Checks run in order and stop at the first failure. No payload or a zero series count returns
    /// false silently; a non-positive MaxValue with data, Height or MinSegmentHeight raises an
    /// error before returning false.
    /// </summary>
    private static bool IsValidBarChartColumn(BarChartColumn barChartColumn)
    {
        if (barChartColumn == null ||
            barChartColumn.DataPayload == null ||
            barChartColumn.DataPayload.Series?.Count <= 0)
        {
            return false;
        }

        // With 3 series and MaxValue 0 the column is rejected. With no series, or a null Series,
        // this pattern does not match.
        if (barChartColumn.DataPayload is { MaxValue: <= 0, Series.Count: > 0 })
        {
            RaiseError(barChartColumn, barChartColumn.DataPayload, $"BarChartColumn DataPayload.MaxDataValue cannot be less or equal then zero if there are any data provided");
            return false;
        }

        // This reads the layout Height, not ActualHeight. An unset Height is NaN, and NaN <= 0 is
        // false, so it passes this check.
        if (barChartColumn.Height <= 0)
        {
            RaiseError(barChartColumn, barChartColumn.DataPayload, $"BarChartColumn Height: '{barChartColumn.Height}' is invalid");
            return false;
        }

        if (barChartColumn.MinSegmentHeight <= 0)
        {
            RaiseError(barChartColumn, barChartColumn.DataPayload, $"BarChartColumn MinSegmentHeight: '{barChartColumn.MinSegmentHeight}' is invalid");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Before the control is loaded the error is dropped, not queued. Only a later recalculation
    /// while the control is loaded reports it.
    /// </summary>
    private static void RaiseError(BarChartColumn barChartColumn, object item, string error)
    {
        if (!barChartColumn.IsLoaded)
        {
            // Error will be generated when someone is subscribing AFTER object is loaded, so we need skip raising the event
            // until the object is fully loaded.
            return;
        }

        // Uses the routed event declared on BarChart, with this column as the source and the
        // failing item attached.
        barChartColumn.RaiseEvent(new BarChartErrorArgs(BarChart.BarChartErrorEvent, barChartColumn, item, error));
    }
}
