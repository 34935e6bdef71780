/*
 * Drives the weekly VPN-use bar chart screen. Usage refreshes on screen activation, on each
 * periodic heartbeat event, on any change of the service lifetime state, and on the mock-usage
 * messages, and every path runs UpdateBarChart. That method does nothing unless the lifetime state
 * reads Started. Otherwise it rebuilds the chart payload and the columns from the statistics
 * producer and compares this week's average with last week's. Connection-state messages only set
 * IsVpnOn. The two subscriptions made in the constructor are removed again in Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using LorbeRel.Service.Contracts.States;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Statistics.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Statistics.Data;
using BrareVan.LorbeRel.Vpn.Statistics.Exceptions;
using BrareVan.LorbeRel.Vpn.Statistics.Extensions;
using BrareVan.LorbeRel.Vpn.Statistics.Interfaces;
using BrareVan.LorbeRel.Vpn.Statistics.Utils;
using BrareVan.LorbeRel.Vpn.Statistics.ViewModels;
using BrareVan.UI.BarChart.Controls.Contracts;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Statistics.ViewModels
{
    internal class BarChartViewModel : Screen, IEventHandler<VpnConnectionStateChanged>,
        IEventHandler<MockVpnStatisticsPreviousWeekDailyUse>, IEventHandler<MockVpnStatisticsThisWeekDailyUse>, IDisposable
    {
        private const string VpnServiceLifetimeState = "vpn.service.lifetime";

        private readonly IVpnStatisticsProducer _statsProducer;
        private readonly IEventTarget _eventTarget;
        private readonly IStateRegistry _stateRegistry;
        private readonly ITimeProvider _timeProvider;
        private readonly ILogger<BarChartViewModel> _logger;
        private int? _averageValueToColor;
        private bool _isVpnOn;
        /// <summary>
        /// When set, this replaces last week's computed daily average in the percentage
        /// calculation.
        /// </summary>
        private int? _mockedVpnStatisticsPreviousWeekDailyUse;
        private int? _mockedVpnStatisticsThisWeekDailyUse;

        private ObservableCollection<ColumnDto> _columns = new ObservableCollection<ColumnDto>();
        private BarChartPayload _barChartData = new BarChartPayload();

        /// <summary>
        /// Each update assigns a new collection from CreateAllColumns, so this reference check does
        /// not skip it, and the view rebinds with the current day selected.
        /// </summary>
        public ObservableCollection<ColumnDto> Columns
        {
            get => _columns;
            private set
            {
                if (Equals(_columns, value))
                {
                    return;
                }
                _columns = value;
                NotifyOfPropertyChange(() => Columns);
            }
        }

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
                NotifyOfPropertyChange(() => BarChartData);
            }
        }

        /// <summary>
        /// Backed by _averageValueToColor; set only at the end of UpdateBarChart.
        /// </summary>
        public int? WeeklyUseDifferencePercentage
        {
            get => _averageValueToColor;
            private set
            {
                if (_averageValueToColor == value)
                {
                    return;
                }
                _averageValueToColor = value;
                NotifyOfPropertyChange(() => WeeklyUseDifferencePercentage);
            }
        }

        public bool IsVpnOn
        {
            get => _isVpnOn;
            private set
            {
                if (_isVpnOn == value)
                {
                    return;
                }
                _isVpnOn = value;
                NotifyOfPropertyChange(() => IsVpnOn);
            }
        }

        public BarChartViewModel(IVpnStatisticsProducer statsProducer, IEventTarget eventTarget,
            IStateRegistry stateRegistry, ITimeProvider timeProvider, ILogger<BarChartViewModel> logger)
        {
            _statsProducer = statsProducer;
            _eventTarget = eventTarget;
            _stateRegistry = stateRegistry;
            _timeProvider = timeProvider;
            _logger = logger;

            // This Handle resolves to the private heartbeat overload; both subscriptions here must
            // be mirrored in Dispose or the handlers stay registered.
            _eventTarget.Subscribe<PeriodicVpnStateHeartbeatEvent>(Handle);
            _stateRegistry.Subscribe(VpnServiceLifetimeState, OnVpnLifetimeChanged);
        }


        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            base.OnInitializeAsync(cancellationToken);

            // Sets up the chart and columns with no usage data, so the view has a full week to
            // bind before the first successful update.
            BarChartData = CreateNewBarChart();
            BarChartData.AddMissingColumns();
            Columns = ColumnDtoUtils.CreateAllColumns(_timeProvider.GetStartDayOfWeek(), _timeProvider.GetDateTimeNow);

            return Task.CompletedTask;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            await UpdateBarChart();
        }

        public async Task Handle(MockVpnStatisticsThisWeekDailyUse notification, CancellationToken ct)
        {
            _mockedVpnStatisticsThisWeekDailyUse = notification.Hours;
            await UpdateBarChart();
        }

        public async Task Handle(MockVpnStatisticsPreviousWeekDailyUse notification, CancellationToken ct)
        {
            _mockedVpnStatisticsPreviousWeekDailyUse = notification.Hours;

            await UpdateBarChart();
        }

        public Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
        {
            // Any state other than Connected, including transitional ones, counts as off.
            IsVpnOn = notification.State.State == VpnState.Connected;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from the view's code-behind; the item and error are put both in the exception's
        /// Data and in the log message so the error report carries them.
        /// </summary>
        public void HandleBarError(BarChartErrorArgs e)
        {
            var exception = new VpnStatisticsBarChartException("VpnStatisticsBarChart error");
            exception.Data.Add("Item", e.Item);
            exception.Data.Add("Error", e.Error);
            _logger.LogErrorReport(exception, "BarChart has an error: item: {item}, error: {error}", e.Item, e.Error);
        }

        private Task Handle(PeriodicVpnStateHeartbeatEvent notification, CancellationToken ct)
        {
            return UpdateBarChart();
        }

        private async Task UpdateBarChart()
        {
            // When the lifetime state is absent it reads as Unknown, so the chart keeps its
            // previous data until the service reports Started.
            if (!IsServiceReady())
            {
                return;
            }

            var now = _timeProvider.GetDateTimeNow;
            var timezone = _timeProvider.GetTimeZone;
            var weekStart = _timeProvider.GetStartDayOfWeek();
            var vpnUse = await _statsProducer.GetVpnUse(now, weekStart, timezone);

            // A fresh payload is built and swapped in whole instead of mutating the bound one; the
            // average is refreshed only after all columns have been added.
            var barChartData = CreateNewBarChart();
            barChartData.AddColumnsForPastAndCurrentDays(vpnUse.ThisWeek, now, weekStart);
            barChartData.AddMissingColumns();
            barChartData.RefreshAvgValue();

            BarChartData = barChartData;
            // The time provider is read again here rather than reusing now.
            Columns = ColumnDtoUtils.CreateAllColumns(_timeProvider.GetStartDayOfWeek(), _timeProvider.GetDateTimeNow);

            // Last week's per-day totals are each rounded to the nearest hour before summing, and
            // the divisor is fixed at 7, so days with no data still count in the average.
            var lastWeekAverageVpnUsageInHours = VpnUseUtils.GetDailyAverage(
                vpnUse.LastWeek.VpnOn.Sum(x => x.Value.RoundToClosestHour()),
                7
            );

            // The cast to int drops any fractional part of the average, and a mocked previous-week
            // value wins over the computed one whenever it is set.
            WeeklyUseDifferencePercentage = VpnUseUtils.GetWeeklyUseDifferencePercentage((int)barChartData.AvgValue,
                _mockedVpnStatisticsPreviousWeekDailyUse.GetValueOrDefault(lastWeekAverageVpnUsageInHours));
        }

        private static BarChartPayload CreateNewBarChart()
        {
            var barChart = new BarChartPayload();

            barChart.SetMaxValue();
            barChart.AddVpnUseSeries();

            return barChart;
        }

        private bool IsServiceReady()
        {
            // Only the Started value counts as ready; every other lifetime value, including
            // Unknown, blocks updates.
            return _stateRegistry.GetEnumValue(VpnServiceLifetimeState, ServiceLifetime.Unknown) ==
                   ServiceLifetime.Started;
        }

        /// <summary>
        /// The new state value is ignored; UpdateBarChart reads the registry again through
        /// IsServiceReady.
        /// </summary>
        private Task OnVpnLifetimeChanged(string valueOfState)
        {
            return UpdateBarChart();
        }

        public void Dispose()
        {
            _eventTarget.Unsubscribe<PeriodicVpnStateHeartbeatEvent>(Handle);
            _stateRegistry.Unsubscribe(VpnServiceLifetimeState, OnVpnLifetimeChanged);
        }
    }
}
