/*
 * Turns a BarChartPayload into the fixed seven-column model the chart draws. Every series' data
 * points are regrouped by column, so each column gets a map from series to its data; zero values
 * are skipped and negative ones are reported through a callback. The payload's max value and a
 * series-to-postfix map built by CollectPostFix are then copied onto the new SevenColumns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.UI.BarChart.Controls.Extensions
{
    public static class ColumnSeriesExtension
    {
        /// <summary>
        /// Same conversion, with validation errors silently dropped.
        /// </summary>
        public static SevenColumns ToSevenColumns(this BarChartPayload payload)
        {
            return ToSevenColumns(payload, ValidationErrorAction: (s, o) => { });
        }

        /// <summary>
        /// ValidationErrorAction receives a message and the offending ColumnData, and conversion
        /// carries on past it.
        /// </summary>
        public static SevenColumns ToSevenColumns(this BarChartPayload payload, Action<string, object> ValidationErrorAction)
        {
            var sortedDictionary = new Dictionary<ColumnIdentifier, IDictionary<SeriesIdentifier, ColumnData>>();
            foreach (ColumnSeries seriesItem in payload.Series)
            {
                foreach (ColumnData column in seriesItem.Columns)
                {
                    // In UI is value is 0, there should be no column displayed, so ignoring it here
                    if (column.Value == default)
                    {
                        continue;
                    }

                    // Negative values are reported and left out of their column, so -3 in column
                    // Second never reaches Columns2.
                    if (column.Value < 0)
                    {
                        ValidationErrorAction($"Series value should be more then 0. Value: '{column.Value}'", column);
                        continue;
                    }

                    // A series that lists the same column twice makes Add throw, since the inner
                    // map is a Dictionary keyed by series.
                    if (sortedDictionary.TryGetValue(column.Column, out var value))
                    {
                        value.Add(seriesItem.Identifier, column);
                    }
                    else
                    {
                        sortedDictionary.Add(column.Column, new Dictionary<SeriesIdentifier, ColumnData>
                        {
                            { seriesItem.Identifier, column },
                        });
                    }
                }
            }

            var sevenColumns = new SevenColumns();
            sevenColumns.SetMaxValue(payload.MaxValue);
            sevenColumns.SetSeriesPostfixList(payload.Series.CollectPostFix());

            // Columns with no remaining data, for example when all their values are zero or
            // negative, get a null Series rather than an empty map.
            sevenColumns.Columns1.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.First,
                out var first) ? first : null;
            sevenColumns.Columns2.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Second,
                out var second) ? second : null;
            sevenColumns.Columns3.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Third,
                out var third) ? third : null;
            sevenColumns.Columns4.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Fourth,
                out var fourth) ? fourth : null;
            sevenColumns.Columns5.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Fifth,
                out var fifth) ? fifth : null;
            sevenColumns.Columns6.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Sixth,
                out var sixth) ? sixth : null;
            sevenColumns.Columns7.Series = sortedDictionary.TryGetValue(
                ColumnIdentifier.Seventh,
                out var seventh) ? seventh : null;

            return sevenColumns;
        }
        
        /// <summary>
        /// Keys by series identifier through the indexer, so when two series share an identifier
        /// the later one's postfix wins instead of throwing.
        /// </summary>
        public static IDictionary<SeriesIdentifier, string> CollectPostFix(this ObservableCollection<ColumnSeries> series)
        {
            var result = new Dictionary<SeriesIdentifier, string>();
            foreach (var s in series)
            {
                result[s.Identifier] = s.LegendValuePostfix;
            }

            return result;
        }
    }
}
