/*
 * Builds a weekly two-series bar chart of blocked ads and trackers and blocked malicious websites
 * for a Caliburn.Micro screen. Activation starts a one-second periodic task that calls
 * RefreshData, and deactivation stops it. Each run finds the current week from the culture's first
 * day, queries daily summaries, and builds a payload of two series with seven columns each, plus a
 * rounded axis maximum and a daily average. The week start, the current day and the payload are
 * then published through properties that notify only on change. A failed query is logged and
 * produces an all-zero chart.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.TPLite;
using BrareVan.UI.BarChart.Controls.Contracts;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;

public class LiteStatisticsBarChartViewModel : Screen
{
    private static readonly TimeSpan _refreshInterval = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Serves both as the lowest axis maximum and as the step the maximum is rounded up to.
    /// </summary>
    private const int MaxValueStep = 10;

    private const int AdsAndTrackersSeriesIndex = 0;
    private const int MaliciousWebsitesSeriesIndex = 1;

    private readonly IPeriodicTask _periodicRefresh;
    private readonly IQuery _query;
    private readonly ILogger<LiteStatisticsBarChartViewModel> _logger;
    private readonly IThreatProtectionAnalytics _analytics;

    private BarChartPayload barChartData;
    private DayOfWeek startOfWeek;
    private DayOfWeek dayOfWeek;

    public LiteStatisticsBarChartViewModel(
        IPeriodicTaskFactory periodicTaskFactory,
        IQuery query,
        ILogger<LiteStatisticsBarChartViewModel> logger,
        IThreatProtectionAnalytics analytics)
    {
        _periodicRefresh = periodicTaskFactory.Create(_refreshInterval);
        _query = query;
        _logger = logger;
        _analytics = analytics;

        // Until the first refresh, the view sees an empty payload with an axis maximum of 10.
        barChartData = new BarChartPayload() { MaxValue = MaxValueStep };
        startOfWeek = GetStartDayOfWeek();
        dayOfWeek = DateTime.Now.DayOfWeek;
    }

    public BarChartPayload BarChartData
    {
        get => barChartData;
        private set
        {
            if (Equals(barChartData, value))
            {
                return;
            }

            barChartData = value;
            NotifyOfPropertyChange();
        }
    }

    public DayOfWeek StartOfWeek
    {
        get => startOfWeek;
        private set
        {
            if (startOfWeek == value)
            {
                return;
            }

            startOfWeek = value;
            NotifyOfPropertyChange();
        }
    }

    public DayOfWeek DayOfWeek
    {
        get => dayOfWeek;
        private set
        {
            if (dayOfWeek == value)
            {
                return;
            }

            dayOfWeek = value;
            NotifyOfPropertyChange();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // With startImmediately false, the first data arrives only after one interval has passed.
        _periodicRefresh.Start(RefreshData, startImmediately: false);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        _periodicRefresh.Stop();
    }

    public void OnDisclaimerTooltipShown()
    {
        _analytics.TabOrScreenShowed("tp_lite_main_screen", "tp_statistics_disclaimer", null);
    }

    public void HandleBarError(BarChartErrorArgs e)
    {
        // The item and error are copied into the exception's Data so they travel with the logged
        // exception as well as the message template.
        var exception = new ThreatProtectionLiteBarChartException("LiteStatisticsBarChartViewModel error.");
        exception.Data.Add("Item", e.Item);
        exception.Data.Add("Error", e.Error);

        _logger.LogError(exception, "BarChart has an error: item: {Item}, error: {Error}", e.Item, e.Error);
    }

    private async Task RefreshData(CancellationToken ct)
    {
        // The culture is re-read on every refresh, so a change to the user's first day of week
        // shows up on the next tick.
        var startOfWeek = GetStartDayOfWeek();
        var (dateFrom, dateTo) = GetDateRange(startOfWeek);
        var allSummaries = await GetDailySummaries(dateFrom, dateTo, ct);

        var barChartData = new BarChartPayload()
        {
            Series = new ObservableCollection<ColumnSeries>(
                Enumerable.Range(0, 2).Select(seriesIndex =>
                {
                    // Series index 0 and 1 match AdsAndTrackersSeriesIndex and
                    // MaliciousWebsitesSeriesIndex, which GetDailySummaries uses to tag its
                    // entries.
                    var seriesId = (SeriesIdentifier)seriesIndex;
                    return new ColumnSeries()
                    {
                        Identifier = seriesId,
                        Label = string.Empty,
                        Columns = new ObservableCollection<ColumnData>(
                            Enumerable.Range(0, 7).Select(dayIndex =>
                            {
                                // The column identifier is the offset from the start of the week,
                                // not a DayOfWeek value.
                                var columnId = (ColumnIdentifier)dayIndex;
                                var columnDate = dateFrom.AddDays(dayIndex).Date;

                                // Matching needs an exact date and series. A missing entry gives
                                // 0, and if there are duplicates only the first is used.
                                var data = allSummaries.FirstOrDefault(x =>
                                    x.Date == columnDate && x.Identifier == seriesId);

                                return new ColumnData()
                                {
                                    Column = columnId,
                                    Value = data?.Value ?? 0,
                                };
                            })),
                    };
                })),
        };

        // Each column's total adds both series, which gives the full height of that day's bar.
        var columnTotals = barChartData.Series
            .SelectMany(l => l.Columns)
            .GroupBy(l => l.Column)
            .ToDictionary(l => l.Key, x => x.Sum(s => s.Value));

        // There are always seven columns, so Max has values to work on even when no summaries came
        // back.
        var maxValue = columnTotals.Max(l => l.Value);

        // The largest total is rounded up to a multiple of 10 with a floor of 10. For example, 23
        // becomes 30, and 0 becomes 10.
        barChartData.MaxValue = Math.Max(MaxValueStep, (int)Math.Ceiling(maxValue / MaxValueStep) * MaxValueStep);

        // This counts the days from the week start through today. If the week starts Monday and
        // today is Wednesday, dateTo is Thursday midnight and days is 3, so the sum of all seven
        // columns is averaged over 3 days.
        var days = (dateTo - dateFrom).Days;
        barChartData.AvgValue = Math.Round(columnTotals.Sum(l => l.Value) / days);

        // The week start and current day are set before the payload, so a handler reacting to
        // BarChartData already sees values that match it.
        StartOfWeek = startOfWeek;
        DayOfWeek = DateTime.Now.DayOfWeek;
        BarChartData = barChartData;
    }

    private static DayOfWeek GetStartDayOfWeek()
    {
        var currentCulture = CultureInfo.CurrentCulture;
        // Clearing the cache and building a culture with useUserOverride true picks up the user's
        // current regional first-day setting.
        currentCulture.ClearCachedData();
        var culture = new CultureInfo(currentCulture.Name, useUserOverride: true);
        return culture.DateTimeFormat.FirstDayOfWeek;
    }

    private (DateTime From, DateTime To) GetDateRange(DayOfWeek startOfWeek)
    {
        var today = DateTime.Now;
        // Adding 7 keeps the result non-negative, because C# % keeps the sign. For example, a
        // Sunday today with a Monday start gives (7 + (0 - 1)) % 7 = 6 days back.
        var daysSinceStartOfWeek = (7 + (today.DayOfWeek - startOfWeek)) % 7;
        var dateFrom = today.Date.AddDays(-daysSinceStartOfWeek);
        // The range ends at midnight after today, so it includes all of today.
        var dateTo = today.Date.AddDays(1);
        return (dateFrom, dateTo);
    }

    private record DailySummary(SeriesIdentifier Identifier, DateTime Date, int Value);

    private async Task<DailySummary[]> GetDailySummaries(DateTime dateFrom, DateTime dateTo, CancellationToken ct)
    {
        try
        {
            TpLiteStatisticsDailySummary[] result = await _query.Query<TpLiteStatisticsCommands.GetDailySummaryLite, TpLiteStatisticsDailySummary[]>(
                new TpLiteStatisticsCommands.GetDailySummaryLite(dateFrom, dateTo),
                err => ThreatProtectionLiteDailySummaryException.FromPipeError(err, "Failed to get ThreatProtectionLite daily summary."),
                options: default,
                ct);

            // Each service summary becomes two entries, one per series, both on the same date.
            return result.SelectMany(x => new[]
            {
                new DailySummary((SeriesIdentifier)AdsAndTrackersSeriesIndex, x.Date, x.AdsAndTrackersBlocked),
                new DailySummary((SeriesIdentifier)MaliciousWebsitesSeriesIndex, x.Date, x.MaliciousWebsitesBlocked),
            }).ToArray();
        }
        catch (Exception ex)
        {
            // Any failure, including cancellation, is logged and turned into an empty array, so
            // RefreshData draws zeros instead of throwing.
            _logger.LogError(ex, "ThreatProtectionLite daily summary not available");
            return Array.Empty<DailySummary>();
        }
    }
}
