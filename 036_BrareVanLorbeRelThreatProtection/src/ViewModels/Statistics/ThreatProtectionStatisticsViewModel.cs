/*
 * Shows a stacked bar chart of this week's threat-protection counts, one column per day, starting
 * on the culture's first day of the week. Web protection supplies four series per day and file
 * protection a fifth, and both are fetched together in one pass. A refresh runs, forced, when the
 * screen activates, then every minute while it stays active, on each availability-changed event,
 * and on feature-state changes. Refreshes share one semaphore. A non-forced refresh is dropped if
 * another is already running, and the chart data is only reloaded while the screen is active or
 * when forced.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.Commands;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.WebProtection;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;

public class ThreatProtectionStatisticsViewModel
    : Screen,
        IEventHandler<ThreatProtectionAvailabilityChanged>
{
    /// <summary>
    /// The chart's upper bound is rounded up to a multiple of this, and it is also the smallest
    /// bound used, so an all-zero week still gets a scale of 10.
    /// </summary>
    private const int MaxValueStep = 10;
    private readonly IThreatProtectionAvailabilityCheck _availabilityChecker;
    private readonly INavigator _navigator;
    /// <summary>
    /// Allows one refresh at a time. RefreshState also reads its count to skip non-forced calls
    /// while a refresh holds it.
    /// </summary>
    private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IPeriodicTask _periodicRefresh;
    private readonly IWebProtectionService _webProtectionService;
    private readonly IFileProtectionApi _fileProtectionApi;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger<ThreatProtectionStatisticsViewModel> _logger;

    private static readonly TimeSpan _refreshInterval = TimeSpan.FromMinutes(1);

    private BarChartPayload _barChartData = new BarChartPayload { MaxValue = MaxValueStep };

    public BarChartPayload BarChartData
    {
        get => _barChartData;
        private set
        {
            if (Equals(_barChartData, value))
            {
                return;
            }

            _barChartData = value;
            NotifyOfPropertyChange(nameof(BarChartData));
        }
    }

    private bool _isAvailable;

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    private bool _isRunning;

    public bool IsRunning
    {
        get => _isRunning;
        private set
        {
            if (_isRunning == value)
            {
                return;
            }

            _isRunning = value;
            NotifyOfPropertyChange(nameof(IsRunning));
        }
    }

    private DayOfWeek _startOfWeek;

    public DayOfWeek StartOfWeek
    {
        get => _startOfWeek;
        private set
        {
            if (_startOfWeek == value)
            {
                return;
            }

            _startOfWeek = value;
            NotifyOfPropertyChange(nameof(StartOfWeek));
        }
    }

    private DayOfWeek _dayOfWeek;

    public DayOfWeek DayOfWeek
    {
        get => _dayOfWeek;
        private set
        {
            if (_dayOfWeek == value)
            {
                return;
            }

            _dayOfWeek = value;
            NotifyOfPropertyChange(nameof(DayOfWeek));
        }
    }

    public IAsyncRelayCommand ShowThreatProtectionViewCommand { get; }

    public ThreatProtectionStatisticsViewModel(
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IThreatProtectionAvailabilityCheck availabilityChecker,
        ICommandFactory commandFactory,
        INavigator navigator,
        IPeriodicTaskFactory periodicTaskFactory,
        IWebProtectionService webProtectionService,
        IFileProtectionApi fileProtectionApi,
        IThreatProtectionAnalytics analytics,
        ILogger<ThreatProtectionStatisticsViewModel> logger)
    {
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _availabilityChecker = availabilityChecker;
        _navigator = navigator;
        _webProtectionService = webProtectionService;
        _fileProtectionApi = fileProtectionApi;
        _analytics = analytics;
        _logger = logger;

        // The task is only created here. It is started in OnActivateAsync and stopped in
        // OnDeactivateAsync, so periodic refreshes run only while the screen is active.
        _periodicRefresh = periodicTaskFactory.Create(_refreshInterval);

        // Initial values for the view before the first refresh. RefreshData sets both again on
        // every reload.
        StartOfWeek = GetStartDayOfWeek();
        DayOfWeek = DateTime.Now.DayOfWeek;

        ShowThreatProtectionViewCommand = commandFactory.Create(
            nameof(ShowThreatProtectionViewCommand),
            ShowThreatProtectionView);

        // The weak event manager lets the shared feature-state object hold no strong reference to
        // this view model. The empty property name subscribes to changes of every property.
        PropertyChangedEventManager.AddHandler(
            _threatProtectionFeatureStates,
            OnStateChanged,
            System.String.Empty);
    }

    /// <summary>
    /// Not forced, so this is skipped if a refresh is already running.
    /// </summary>
    public Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
        => RefreshState(force: false);

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Awaited before the timer starts, so the screen shows data as soon as it is active. With
        // startImmediately false, the first periodic tick comes one interval later rather than
        // repeating this load at once.
        await RefreshState(force: true);

        _periodicRefresh.Start(
            _ => RefreshState(force: false),
            startImmediately: false);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);

        _periodicRefresh.Stop();
    }

    public void HandleBarError(BarChartErrorArgs e)
    {
        // The chart item and error go into the exception's Data as well as the log message, so the
        // error report carries them.
        var exception = new ThreatProtectionStatisticsBarChartException("ThreatProtectionStatisticsBarChart error")
        {
            Data =
            {
                { "Item", e.Item },
                { "Error", e.Error }
            }
        };

        _logger.LogErrorReport(exception, "BarChart has an error: item: {Item}, error: {Error}", e.Item, e.Error);
    }

    public async Task ShowThreatProtectionView(CancellationToken arg)
    {
        _analytics.TabOrScreenClicked(
            "home_screen",
            "tp_pro_statistics",
            null);

        await _navigator.NavigateToThreatProtectionTab();
    }

    public void OnDisclaimerTooltipShown()
    {
        _analytics.TabOrScreenShowed(
            "tp_main_screen",
            "tp_statistics_disclaimer",
            null);
    }

    /// <summary>
    /// Event handlers are synchronous, so the refresh runs without being awaited and is passed to
    /// SafeIgnore with the logger.
    /// </summary>
    private void OnStateChanged(object sender, PropertyChangedEventArgs e)
    {
        RefreshState(force: false, onlyOnRunningTransition: true).SafeIgnore(_logger);
    }

    private async Task RefreshState(bool force, bool onlyOnRunningTransition = false)
    {
        // The count is 0 while another refresh holds the lock. Timer ticks, events and state
        // changes then just return, while a forced refresh waits its turn.
        if (!force && _refreshLock.CurrentCount == 0)
        {
            return;
        }

        await _refreshLock.WaitAsync();
        try
        {
            // Kept so a state-change refresh can tell whether IsRunning actually flipped.
            var wasRunning = IsRunning;

            IsAvailable = await _availabilityChecker.IsAvailable();
            IsRunning = await _availabilityChecker.IsServiceAvailable()
                && !_threatProtectionFeatureStates.AllFeaturesStopped();

            // Both flags are already updated at this point. When the feature is unavailable, the
            // previous chart data is left as it is.
            if (!IsAvailable)
            {
                return;
            }

            // State changes that leave the running state as it was update only the flags and do
            // not refetch data.
            if (onlyOnRunningTransition && IsRunning == wasRunning)
            {
                return;
            }

            // An availability event can arrive while the screen is inactive. Then only the flags
            // are updated, and the data is reloaded on the next activation.
            if (IsActive | force)
            {
                await RefreshData();
            }
        }
        finally
        {
            _refreshLock.Release();
        }
    }

    private async Task RefreshData()
    {
        _logger.LogDebug("Refreshing TP statistics");

        var startOfWeek = GetStartDayOfWeek();
        var (dateFrom, dateTo) = GetDateRange(startOfWeek);

        var allSummaries = await GetDailySummaries(dateFrom, dateTo);

        const int columnsCount = 7;
        const int seriesCount = 5;

        // Builds five series of seven columns. Each column is the date dateFrom plus its index,
        // filled from the summary with the same date and series identifier. Days with no summary,
        // including days later in the week, get 0.
        var barChart = new BarChartPayload
        {
            Series = new ObservableCollection<ColumnSeries>(
                Enumerable.Range(0, seriesCount)
                    .Select(seriesIndex =>
                    {
                        var seriesId = (SeriesIdentifier)seriesIndex;

                        return new ColumnSeries
                        {
                            Identifier = seriesId,
                            Label = string.Empty,
                            Columns = new ObservableCollection<ColumnData>(
                                Enumerable.Range(0, columnsCount)
                                    .Select(dayIndex =>
                                    {
                                        var columnId = (ColumnIdentifier)dayIndex;
                                        var columnDate = dateFrom
                                            .AddDays(dayIndex)
                                            .Date;

                                        var summary = allSummaries.FirstOrDefault(x =>
                                            x.Date == columnDate &&
                                            x.Identifier == seriesId);

                                        return new ColumnData
                                        {
                                            Column = columnId,
                                            Value = summary?.Value ?? default
                                        };
                                    }))
                        };
                    }))
        };

        // Sums every series per column, which gives each day's stacked height. There are always
        // seven columns, so Max below has values to work on.
        var columnTotals = barChart.Series
            .SelectMany(l => l.Columns)
            .GroupBy(l => l.Column)
            .ToDictionary(
                l => l.Key,
                x => x.Sum(s => s.Value));

        var maxDayTotal = columnTotals.Max(l => l.Value);

        // Example: a busiest day of 23 gives Ceiling(2.3) = 3, so 3 × 10 = 30. A busiest day of 0
        // gives 0, which Math.Max raises to 10.
        barChart.MaxValue = Math.Max(
            MaxValueStep,
            (int)Math.Ceiling(maxDayTotal / 10d) * MaxValueStep);

        // dateTo is tomorrow at midnight, so this is the number of days elapsed in the week
        // including today, from 1 to 7. The week's total is averaged over these days only, not
        // over all seven.
        var daysTotal = (dateTo - dateFrom).Days;

        barChart.AvgValue = Math.Round(columnTotals.Sum(l => l.Value) / daysTotal);

        // Set on each reload so the view follows a change of day or of the user's first-day
        // setting.
        StartOfWeek = startOfWeek;
        DayOfWeek = DateTime.Now.DayOfWeek;
        BarChartData = barChart;
    }

    private static DayOfWeek GetStartDayOfWeek()
    {
        var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
        // Clears the culture's cached data and builds a new culture with user overrides, so a
        // change to the user's regional first-day-of-week setting is picked up.
        cultureInfo.ClearCachedData();
        return new System.Globalization.CultureInfo(cultureInfo.Name, useUserOverride: true).DateTimeFormat.FirstDayOfWeek;
    }

    private (DateTime dateFrom, DateTime dateTo) GetDateRange(DayOfWeek startOfWeek)
    {
        var now = DateTime.Now;

        // Adding 7 keeps the result non-negative, since C# % keeps the sign. Example: week starts
        // Monday and today is Sunday: (7 + (0 − 1)) % 7 = 6, so dateFrom is six days back.
        var daysSinceStart = (7 + (now.DayOfWeek - startOfWeek)) % 7;
        var dateFrom = now.Date.AddDays(-daysSinceStart);
        var dateTo = now.Date.AddDays(1);

        return (dateFrom, dateTo);
    }

    private async Task<DailySummary[]> GetDailySummaries(DateTime dateFrom, DateTime dateTo)
    {
        // When the service is unavailable, nothing is queried and every column shows 0.
        if (!await _availabilityChecker.IsServiceAvailable())
        {
            return Array.Empty<DailySummary>();
        }

        // Both sources are queried at the same time. Each catches its own errors and returns an
        // empty array, so one failing still leaves the other's series on the chart.
        return (await Task.WhenAll(
            GetFileProtectionDailySummary(dateFrom, dateTo),
            GetWebProtectionDailySummary(dateFrom, dateTo)))
            .SelectMany(x => x)
            .ToArray();
    }

    private async Task<DailySummary[]> GetWebProtectionDailySummary(DateTime dateFrom, DateTime dateTo)
    {
        try
        {
            // Each web summary day expands into four series entries sharing the same date: ads,
            // trackers, malicious and scam websites are series 1 to 4, malware (below) series 5.
            return (await _webProtectionService.GetDailySummary(dateFrom, dateTo))
                .SelectMany(sm => new[]
                {
                    new DailySummary(SeriesIdentifier.Series1, sm.Date, sm.AdsBlocked),
                    new DailySummary(SeriesIdentifier.Series2, sm.Date, sm.TrackersBlocked),
                    new DailySummary(SeriesIdentifier.Series3, sm.Date, sm.MaliciousWebsitesBlocked),
                    new DailySummary(SeriesIdentifier.Series4, sm.Date, sm.ScamWebsitesBlocked),
                })
                .ToArray();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "WebProtection daily summary not available");
            return Array.Empty<DailySummary>();
        }
    }

    private async Task<DailySummary[]> GetFileProtectionDailySummary(DateTime dateFrom, DateTime dateTo)
    {
        try
        {
            // Only the tuple's second item holds the daily entries. Each day maps to the malware
            // series.
            return (await _fileProtectionApi.GetDailySummary(dateFrom, dateTo))
                .Item2
                .Select(sm => new DailySummary(SeriesIdentifier.Series5, sm.Date, sm.MalwareDetected))
                .ToArray();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "FileProtection daily summary not available");
            return Array.Empty<DailySummary>();
        }
    }

    /// <summary>
    /// One value for one series on one day. Both sources are flattened into this shape so
    /// RefreshData can look up any column by date and series.
    /// </summary>
    private record DailySummary(SeriesIdentifier Identifier, DateTime Date, int Value);
}
