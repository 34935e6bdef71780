/*
 * Splits one stacked column's height among its series segments. GenerateSegmentsList first checks
 * that the series count and the worst-case stack of minimum heights fit the column.
 * GenerateSegments then scales each series value by column height over the max data value through
 * ScaleWithMin, which raises small segments to a minimum and takes the excess back from larger
 * ones. Validation failures go to a callback and yield an empty result instead of an exception.
 * Values are rounded toward zero at five decimals and compared with a matching epsilon throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Extensions;

namespace BrareVan.UI.BarChart.Controls.Helpers
{
    internal static class BarChartColumnHelpers
    {
        public const int HeightRoundingDecimals = 5;
        /// <summary>
        /// Equals 1e-5, the same as DoubleExtensions' default tolerance, and serves as the
        /// comparison tolerance wherever heights are rounded to HeightRoundingDecimals.
        /// </summary>
        public static readonly double RoundingEpsilon = Math.Pow(10, -HeightRoundingDecimals);

        /// <summary>
        /// Variant that discards validation messages.
        /// </summary>
        public static IEnumerable<BarChartSegment> GenerateSegmentsList(
            int seriesCount,
            int maxSegments,
            double minSegmentHeight,
            double sumOfSegmentSpacing,
            double columnHeight,
            double maxSegmentsDataValue,
            IDictionary<SeriesIdentifier, ColumnData> columnSegments)
        {
            return GenerateSegmentsList(
                seriesCount,
                maxSegments,
                minSegmentHeight,
                sumOfSegmentSpacing,
                columnHeight,
                maxSegmentsDataValue,
                columnSegments,
                ValidationErrorAction: (s, o) => { });
        }

        public static IEnumerable<BarChartSegment> GenerateSegmentsList(
            int seriesCount,
            int maxSegments,
            double minSegmentHeight,
            double sumOfSegmentSpacing,
            double columnHeight,
            double maxSegmentsDataValue,
            IDictionary<SeriesIdentifier, ColumnData> columnSegments,
            Action<string, object> ValidationErrorAction)
        {
            // Null segment data or failed validation gives an empty sequence, never null.
            if (columnSegments is not null && IsValidSegmentsHeights(
                    seriesCount,
                    maxSegments,
                    minSegmentHeight,
                    sumOfSegmentSpacing,
                    columnHeight,
                    ValidationErrorAction))
            {
                return GenerateSegments(
                    maxValue: maxSegmentsDataValue,
                    actualHeight: columnHeight,
                    minSegmentHeight: minSegmentHeight,
                    spaceBetweenSegments: sumOfSegmentSpacing,
                    columnDataSegments: columnSegments,
                    validationErrorAction: ValidationErrorAction);
            }

            return Array.Empty<BarChartSegment>();
        }

        private static List<BarChartSegment> GenerateSegments(
            double maxValue,
            double actualHeight,
            double minSegmentHeight,
            double spaceBetweenSegments,
            IDictionary<SeriesIdentifier, ColumnData> columnDataSegments,
            Action<string, object> validationErrorAction)
        {
            List<BarChartSegment> tempSegments = new List<BarChartSegment>();
            // Each segment's floor includes spacing on both sides, so with min 10 and spacing 2 no
            // segment gets under 14 before spacing is taken off.
            var actualHeights = ScaleWithMin(columnDataSegments,
                maxValue,
                actualHeight,
                minSegmentHeight + 2 * spaceBetweenSegments,
                validationErrorAction);

            // Segments come out ordered by series identifier, largest first.
            foreach (var keyValue in actualHeights.OrderByDescending(c => c.Key))
            {
                tempSegments.Add(new BarChartSegment()
                {
                    Identifier = keyValue.Key,
                    Height = keyValue.Value - spaceBetweenSegments,
                });
            }

            return tempSegments;
        }

        /// <summary>
        /// Fails when there are more series than allowed, or when the worst-case stack does not
        /// fit. Example: 3 series, min 10, spacing 2 need 42, which must be above 0 and at most the
        /// column height.
        /// </summary>
        private static bool IsValidSegmentsHeights(
            int seriesCount,
            int maxSeriesAllowed,
            double minSegmentHeight,
            double spaceBetweenSegments,
            double actualHeight,
            Action<string, object> validationErrorAction)
        {
            if (seriesCount > maxSeriesAllowed)
            {
                validationErrorAction(
                    $"Segments exceeds max count allowed. segments required: '{seriesCount}', max allowed: '{maxSeriesAllowed}'",
                    seriesCount);
                return false;
            }

            // Rounding toward zero with the shared tolerance keeps floating-point noise such as
            // 42.0000001 from failing a column that fits exactly.
            var requiredTotalHeight = Math.Round(seriesCount * (minSegmentHeight + 2 * spaceBetweenSegments), HeightRoundingDecimals, MidpointRounding.ToZero);
            // The required stack must be above zero, so zero series, or a zero minimum with no
            // spacing, fails; it must also be at most the column height within the epsilon.
            var isValidTotalHeight = requiredTotalHeight.IsGreater(0, RoundingEpsilon) &&
                                     requiredTotalHeight.IsLessOrEqual(actualHeight, RoundingEpsilon);

            if (!isValidTotalHeight)
            {
                validationErrorAction(
                    $"Required segment height is not in range [0..column height], value: '{requiredTotalHeight}', '[0..{actualHeight}]'",
                    requiredTotalHeight);
            }

            return isValidTotalHeight;
        }

        /// <summary>
        /// Returns heights per series on the targetMax scale, each at least minValue, aiming for a
        /// total no greater than targetMax; an empty map means the data failed validation.
        /// </summary>
        private static Dictionary<SeriesIdentifier, double> ScaleWithMin(
            IDictionary<SeriesIdentifier, ColumnData> originalValues,
            double originalMax,
            double targetMax,
            double minValue,
            Action<string, object> validationErrorAction)
        {
            /*
            Task is to allocate height for each BarChartSegment so that:
              - proportions are increased / decreased according to specified minimal height
              - size must never exceed maximum dedicated space

            example: 
            - Original Proportions: 0.2, 0.3, 0.5 
            - Max Space: 2.0  

            Baseline: 2.0 / (0.2+0.3+0.5) = 2.0
            Height 1: 0.2 * 2.0 = 0.4
            Height 2: 0.3 * 2.0 = 0.6
            Height 3: 0.5 * 2.0 = 1.0
            */
            double ratio = targetMax / originalMax;
            // Missing ColumnData counts as 0 in the total.
            var totalOriginalValue = Math.Round(originalValues.Sum(v => v.Value?.Value ?? 0), HeightRoundingDecimals, MidpointRounding.ToZero);
            var totalScaledOriginalValue = Math.Round(totalOriginalValue * ratio, HeightRoundingDecimals, MidpointRounding.ToZero);
            // Values summing above originalMax by more than the epsilon are reported and yield an
            // empty map, so the column draws no segments.
            if (totalOriginalValue.IsGreater(originalMax, RoundingEpsilon))
            {
                validationErrorAction($"BarChart series sum of values '{totalOriginalValue}' exceeded max data value '{originalMax}'", totalOriginalValue);
                return new ();
            }
            if (totalScaledOriginalValue.IsGreater(targetMax, RoundingEpsilon))
            {
                validationErrorAction($"Required segments height('{totalScaledOriginalValue}') exeeded maximum dedicated space('{targetMax}')", totalScaledOriginalValue);
                return new ();
            }

            // Each value is scaled by the same ratio and rounded toward zero: with max 10 and
            // height 100, values 1 and 9 become 10 and 90.
            Dictionary<SeriesIdentifier, double> scaledValues = originalValues.Select(v => new KeyValuePair<SeriesIdentifier, double>(v.Key, Math.Round((v.Value?.Value ?? 0) * ratio, HeightRoundingDecimals, MidpointRounding.ToZero))).ToDictionary();

            //we want to make sure all the values are within the min required height
            for (int i=0; i < 100; i++) //we use 100 as a timeout to get out of this loop
            {
                // Each pass first lifts every segment below minValue up to it; continuing the
                // example with minValue 20, the 10 becomes 20 and the total reaches 110.
                foreach (var s in scaledValues)
                {
                    if (s.Value < minValue)
                    {
                        scaledValues[s.Key] = minValue;
                    }
                }

                //by ensuring the minimum height there is a chance the total heights is bigger than what we have in targetMax
                var totalOverMax = Math.Round(scaledValues.Sum(v => v.Value) - targetMax, HeightRoundingDecimals, MidpointRounding.ToZero);
                // An overshoot no bigger than the epsilon counts as fitting; in the example the
                // second pass sees 0 and stops.
                if (totalOverMax <= RoundingEpsilon)
                {
                    //we are within range.return the final processed values
                    break;
                }

                // Only segments strictly above minValue can give height back; segments sitting at
                // the minimum are never reduced.
                var shareablePool = scaledValues.Where(x => x.Value > minValue).ToDictionary();
                if (shareablePool.Count == 0)
                {
                    //if all the values are too small there is nothing left
                    break;
                }

                //lets reduce the values again
                var totalShareableValue = shareablePool.Sum(x => x.Value);
                foreach (var shareableValue in shareablePool)
                {
                    // Each shareable segment gives up overshoot in proportion to its size: 90 out
                    // of a pool of 90 takes all 10, leaving 80. Clamping to minValue can leave
                    // part of the overshoot, which the next pass retries.
                    var adjustment = Math.Round((shareableValue.Value / totalShareableValue) * totalOverMax, HeightRoundingDecimals, MidpointRounding.ToZero);
                    scaledValues[shareableValue.Key] = Math.Max(minValue, shareableValue.Value - adjustment);
                }
            }

            // After 100 passes the values are returned as they stand, even if their total still
            // exceeds targetMax.
            return scaledValues;
        }
    }
}
