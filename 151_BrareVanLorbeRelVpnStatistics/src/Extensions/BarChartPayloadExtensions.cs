namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using BrareVan.LorbeRel.Vpn.Statistics.Const;
using BrareVan.LorbeRel.Vpn.Statistics.Data;
using BrareVan.LorbeRel.Vpn.Statistics.Translations;
using BrareVan.LorbeRel.Vpn.Statistics.Utils;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.Localization.Extensions;

/// <summary>
/// Provides extension methods for the BarChartPayload class.
/// </summary>
internal static class BarChartPayloadExtensions
{
    /// <summary>
    /// Refreshes AvgValue property of BarChartPayload.
    /// </summary>
    /// <param name="payload">BarChartPayload instance to refresh.</param>
    /// <exception cref="ArgumentException">If number of columns for secured or unsecured series is not 7.</exception>
    public static void RefreshAvgValue(this BarChartPayload payload)
    {
        ObservableCollection<ColumnData>? securedColumns = payload.GetSecuredSeries()?.Columns;
        ObservableCollection<ColumnData>? notSecuredColumns = payload.GetNotSecuredSeries()?.Columns;

        // The average calculation depends on exactly one column per weekday in both series.
        if (securedColumns == null || notSecuredColumns == null
            || securedColumns.Count != TimeConsts.DaysInWeek || notSecuredColumns.Count != TimeConsts.DaysInWeek)
        {
            throw new ArgumentException("Secured and unsecured series has to be of length 7. ");
        }

        // calculates how many past days vpn use consists of
        var daysPassed = 0;
        // Counting stops at the first day where both values are 0, treating it as a day not yet
        // reached. An earlier day that happens to read 0 and 0 also ends the count there.
        for (var i = 0; i < securedColumns.Count; i++)
        {
            if (securedColumns[i].Value == 0 && notSecuredColumns[i].Value == 0)
            {
                break;
            }

            daysPassed += 1;
        }

        // value stored in secured columns
        var totalUse = (int)securedColumns.Sum(x => x.Value > TimeConsts.HoursInDay ? TimeConsts.HoursInDay : x.Value);
        payload.AvgValue = VpnUseUtils.GetDailyAverage(totalUse, daysPassed);
    }

    /// <summary>
    /// Sets the maximum value for vpn use chart.
    /// </summary>
    /// <param name="payload">BarChartPayload instance to set maximum value.</param>
    public static void SetMaxValue(this BarChartPayload payload) => payload.MaxValue = TimeConsts.HoursInDay;

    /// <summary>
    /// Adds the VPN use data series for specifying actions.
    /// </summary>
    /// <param name="payload">BarChartPayload instance maintaining data.</param>
    public static void AddVpnUseSeries(this BarChartPayload payload)
    {
        payload.Series.Add(new ColumnSeries
        {
            LegendValuePostfix = StatisticsTranslationKeys.VpnStatsSegmentLabelValuePostfix.GetEnumValue(),
            Identifier = SeriesIdentifier.Series1,
            Label = "Secured",
        });

        payload.Series.Add(new ColumnSeries
        {
            LegendValuePostfix = StatisticsTranslationKeys.VpnStatsSegmentLabelValuePostfix.GetEnumValue(),
            Identifier = SeriesIdentifier.Series2,
            Label = "Not Secured",
        });
    }

    /// <summary>
    /// Gets all <see cref="ColumnIdentifier"/> enum values and
    /// adds missing columns to the BarChartPayload object.
    /// </summary>
    /// <param name="payload">BarChartPayload to extend.</param>
    public static void AddMissingColumns(this BarChartPayload payload)
    {
        var secured = payload.GetSecuredSeries();
        var unsecured = payload.GetNotSecuredSeries();

        var enums = Enum.GetValues<ColumnIdentifier>();

        foreach (var day in enums)
        {
            secured?.AddEmptyColumnIfMissing(day);
            unsecured?.AddEmptyColumnIfMissing(day);
        }
    }

    /// <summary>
    /// Adds columns based on provided <see cref="VpnStateHeartbeat"/> structures of the past and probable current day.
    /// </summary>
    /// <param name="payload">BarChartPayload to populate with data.</param>
    /// <param name="vpnUse">VpnStateHeartbeats objects used for calculations.</param>
    /// <param name="now">Moment when calculations are done. Can't be lower than up/down heartbeats.</param>
    /// <param name="weekStart">First day of the week used for graph data calculations.</param>
    public static void AddColumnsForPastAndCurrentDays(
        this BarChartPayload payload,
        WeeklyVpnUse vpnUse,
        DateTime now,
        DayOfWeek weekStart)
    {
        // Columns are numbered from Monday regardless of weekStart, so the first chart slot is
        // always the Monday identifier and holds weekStart's data.
        ColumnIdentifier columnIdentifier = ColumnIdentifier.First;

        // Days after the current weekday get no column here. AddMissingColumns fills them with
        // zeros later.
        foreach (var day in weekStart.GetWeekDaysFrom())
        {
            vpnUse.VpnOn.TryGetValue(day, out var timeVpnOn);

            payload.AddColumn(columnIdentifier, day, timeVpnOn, now);

            if (now.DayOfWeek == day)
            {
                break;
            }

            // This relies on ColumnIdentifier values being consecutive from Monday.
            columnIdentifier++;
        }
    }

    /// <summary>
    /// Adds column data to BarChartPayload instance for secured and not secured VPN use.
    /// </summary>
    /// <param name="payload">BarChartPayload instance to add the columns.</param>
    /// <param name="columnIdentifier">Specifies where to put the column in the bar chart x axis.</param>
    /// <param name="day">Day of the week.</param>
    /// <param name="timeVpnOn">Time spend on VPN when on given day.</param>
    /// <param name="now">Calculations snapshot moment.</param>
    private static void AddColumn(
        this BarChartPayload payload,
        ColumnIdentifier columnIdentifier,
        DayOfWeek day,
        TimeSpan timeVpnOn,
        DateTime now)
    {
        var vpnOn = timeVpnOn.RoundToClosestHour();
        var securedValue = vpnOn > TimeConsts.HoursInDay ? TimeConsts.HoursInDay : vpnOn;
        // securedValue is passed by ref because, for today, it may be lowered to the hours elapsed
        // so far.
        var unsecuredValue = GetUnsecuredValue(day, timeVpnOn, ref securedValue, now);
        // Rounding both values can push their sum past 24, so the total is reduced here.
        BarChartPayloadUtils.ReduceTotalTo24Hours(ref securedValue, ref unsecuredValue);

        var secured = payload.GetSecuredSeries()
                      ?? throw new ArgumentException("Can't get column for secured.");

        var unsecured = payload.GetNotSecuredSeries()
                        ?? throw new ArgumentException("Can't get column for unsecured.");

        secured.Columns.Add(new ColumnData { Column = columnIdentifier, Value = securedValue });
        unsecured.Columns.Add(new ColumnData { Column = columnIdentifier, Value = unsecuredValue });
    }

    private static ColumnSeries? GetSecuredSeries(this BarChartPayload payload)
        => payload.Series.FirstOrDefault(x => x.Identifier == SeriesIdentifier.Series1);

    private static ColumnSeries? GetNotSecuredSeries(this BarChartPayload payload)
        => payload.Series.FirstOrDefault(x => x.Identifier == SeriesIdentifier.Series2);

    private static int GetUnsecuredValue(DayOfWeek day, TimeSpan timeVpnOn, ref int securedFor, DateTime now)
    {
        if (now.DayOfWeek != day)
        {
            // For a past day, the rest of the 24 hours counts as unsecured. For example, 10 hours
            // secured leaves 14 unsecured.
            return TimeConsts.HoursInDay - securedFor;
        }

        var timePastDayStart = now.GetTimePastDayStart();

        // Today cannot have more secured time than has elapsed. At 09:40 with 12 hours recorded,
        // secured becomes 10 and unsecured becomes 0.
        securedFor = timeVpnOn > timePastDayStart
                         ? timePastDayStart.RoundToClosestHour()
                         : securedFor;

        return timePastDayStart.RoundToClosestHour() - securedFor;
    }
}
