/*
 * Computes how long the VPN was connected on each of the last two days from stored audit events,
 * and saves the totals as per-day calculation records. OnAfterInit must run first: it reads the
 * session id, builds the periodic task and marks calculations from earlier days final; until then
 * StartPeriodicalCalculation does nothing. Each run, periodic or a direct CalculateAsync call,
 * first refreshes OS activity. Then, under a lock, it loads the non-OS events, closes a leftover
 * Active from another session, derives virtual VPN events from OS events inside connected spans,
 * and writes yesterday's total before today's. Yesterday's record is marked final and then left
 * alone, while today's is overwritten on every run.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Audit.Calculation.Os;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.EventObservers;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.Audit.Calculation.Connection
{
    /// <summary>
    /// Keeps one VPN calculation per calendar date. Days are bounded by local midnights taken from
    /// the date-time provider.
    /// </summary>
    public class ConnectionTimeCalculatingService : IConnectionTimeCalculatingService, IAfterInit
    {
        private readonly IAuditCalculationsRepository _auditCalculationsRepository;
        private readonly IAuditEventsRepository _auditEventsRepository;
        private readonly IAuditConfiguration _auditConfiguration;
        private readonly IPeriodicTaskFactory _periodicTaskFactory;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ISessionIdentityProvider _sessionIdentityProvider;
        private readonly ICrashReporting _crashReporting;
        private readonly IActiveOsTimeCalculatingService _activeOsTimeCalculatingService;
        private readonly ISystemPowerEventsObserver _systemPowerEventsObserver;
        private readonly ILogger _log;
        /// <summary>
        /// Stays null until OnAfterInit creates it, so Start and Stop calls made before that are
        /// silently skipped by the null-conditional operator.
        /// </summary>
        private IPeriodicTask? _updateCurrentConnectionPeriodicTask;

        /// <summary>
        /// Set once in OnAfterInit. It tags every synthetic event this service creates, and it is
        /// compared with stored events' session ids to tell this run's events from those left by
        /// earlier sessions.
        /// </summary>
        private Guid _sessionId;


        /// <summary>
        /// Recomputed from the provider on every access. With Now at 14:00 on the 10th, Today is
        /// the 10th at 00:00, Yesterday the 9th and DayBeforeYesterday the 8th.
        /// </summary>
        private DateTime Today => _dateTimeProvider.Now.Date;
        private DateTime DayBeforeYesterday => Today.Subtract(TimeSpan.FromDays(2));
        private DateTime Yesterday => Today.Subtract(TimeSpan.FromDays(1));

        /// <summary>
        /// Serializes the event-loading and writing part of CalculateAsync between periodic runs
        /// and direct calls. The OS event reading before it is not covered.
        /// </summary>
        private readonly object _lock = new object();

        public ConnectionTimeCalculatingService(IAuditCalculationsRepository auditCalculationsRepository,
            IAuditEventsRepository auditEventsRepository,
            IAuditConfiguration auditConfiguration,
            IPeriodicTaskFactory periodicTaskFactory,
            IDateTimeProvider dateTimeProvider,
            ILoggerFactory loggerFactory,
            ISessionIdentityProvider sessionIdentityProvider,
            ICrashReporting crashReporting, IActiveOsTimeCalculatingService activeOsTimeCalculatingService, ISystemPowerEventsObserver systemPowerEventsObserver)
        {
            _auditCalculationsRepository = auditCalculationsRepository;
            _auditEventsRepository = auditEventsRepository;
            _auditConfiguration = auditConfiguration;
            _periodicTaskFactory = periodicTaskFactory;
            _dateTimeProvider = dateTimeProvider;
            _sessionIdentityProvider = sessionIdentityProvider;
            _crashReporting = crashReporting;
            _activeOsTimeCalculatingService = activeOsTimeCalculatingService;
            _systemPowerEventsObserver = systemPowerEventsObserver;
            _log = loggerFactory.CreateLogger("AuditCalculationLogger");
        }

        /// <summary>
        /// Stop before Start restarts the task cleanly if it is already running, so calling this
        /// twice does not leave two schedules.
        /// </summary>
        public void StartPeriodicalCalculation()
        {
            _updateCurrentConnectionPeriodicTask?.Stop();
            _updateCurrentConnectionPeriodicTask?.Start(PeriodicCalculateEntryPoint, false);
        }

        public void StopPeriodicalCalculation()
        {
            _updateCurrentConnectionPeriodicTask?.Stop();
        }

        /// <summary>
        /// Order matters: the session id must be known before anything compares against it. Stale
        /// calculations are finalized before the first periodic run can touch them. The task is
        /// only created here, not started.
        /// </summary>
        public async Task OnAfterInit()
        {
            _sessionId = _sessionIdentityProvider.GetSessionId();
            _log.LogInformation("Calculations initializing, session id: {sessionId}", _sessionId);
            _updateCurrentConnectionPeriodicTask =
                _periodicTaskFactory.Create(_auditConfiguration.GetCurrentDayAuditPeriod());

            FinalizeExistingCalculations();
            
            await Task.CompletedTask;
        }

        /// <summary>
        /// The two OS steps run outside the try block, so their exceptions reach the caller. Only
        /// failures inside the locked section are logged, reported and swallowed.
        /// </summary>
        public async Task CalculateAsync()
        {
            _log.LogInformation("Calculating OS activity before VPN calculation");
            // OS activity is refreshed first because the virtual VPN events are built from the OS
            // events stored by these calls.
            await _systemPowerEventsObserver.ReadEventLog();
            await _activeOsTimeCalculatingService.CalculateForWeekActivities();
            
            try
            {
                lock (_lock)
                {
                    _log.LogInformation("Calculating, session id: {sessionId}", _sessionId);
                    // Keeps every target other than Os, not only Vpn. The result is in repository
                    // order, which PairSoloActiveEvents relies on.
                    var vpnAuditEvents = _auditEventsRepository.GetAll()
                        .Where(e => e.AuditTarget != AuditTarget.Os).ToList();

                    // Must run before sorting, because it may append a synthetic Inactive to the
                    // same list that is then ordered and calculated.
                    PairSoloActiveEvents(vpnAuditEvents);

                    CalculateDurationForEvents(vpnAuditEvents
                        .OrderBy(x => x.TimeStamp)
                        .ToArray());
                    _log.LogInformation("Calculating finished, session id: {sessionId}", _sessionId);
                }
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to calculate time connected.");
                // The exception is not rethrown, so a failed run leaves stored calculations as
                // they were.
                _crashReporting.SendException(e).SafeIgnore();
            }
        }

        /// <summary>
        /// Looks at the last two events in list order. It proceeds only if none of them is Inactive
        /// and at least one belongs to another session. Example: the old session left an Active at
        /// 09:00 and this session logged an Active at 10:00. An Inactive with the old session id,
        /// built from the newest VPN calculation's Updated time, then closes the old span. An empty
        /// list or a list with no VPN calculations changes nothing.
        /// </summary>
        private void PairSoloActiveEvents(List<AuditEvent> auditEvents)
        {
            var previous2Events = auditEvents.AsEnumerable().Reverse().Take(2).ToArray();
            if (previous2Events.Any(x => x.State != ActivityState.Active))
            {
                return;
            }

            var first = previous2Events.FirstOrDefault(x => x.SessionId != _sessionId);
            if (first is null)
            {
                return;
            }

            // The most recently updated VPN calculation marks the last moment the previous session
            // is known to have been counted, so it serves as the end of the hanging span.
            var auditCalculation = _auditCalculationsRepository.GetAll().OrderBy(x => x.Updated)
                .LastOrDefault(l => l.Target == AuditTarget.Vpn);
            if (auditCalculation is null)
            {
                return;
            }

            var artificialEvent = new AuditEvent(auditCalculation.Updated, ActivityState.Inactive,
                AuditTarget.Vpn, EventSource.ServiceProcess, _dateTimeProvider.Now, first.SessionId);
            _log.LogInformation("Pairing leftover hanging active event from last session. TimeStamp: {timestamp} and last session id: {sessionId}",
                artificialEvent.Updated, artificialEvent.SessionId);
            // Persisted as well as added in memory, so later runs see the pair and do not create
            // another closing event.
            _auditEventsRepository.Create(artificialEvent);
            auditEvents.Add(artificialEvent);
        }

        /// <summary>
        /// The periodic task calls this. It simply wraps CalculateAsync with start and finish logs.
        /// </summary>
        private async Task PeriodicCalculateEntryPoint(CancellationToken ct)
        {
            _log.LogInformation("Calculating periodic, session id: {sessionId}", _sessionId);
            await CalculateAsync();
            _log.LogInformation("Calculating periodic finished, session id: {sessionId}", _sessionId);
        }

        /// <summary>
        /// Expects events sorted by timestamp. Empty input writes nothing. If there are no virtual
        /// events for either day and the last OS event is Inactive, stored totals are also left
        /// untouched.
        /// </summary>
        private void CalculateDurationForEvents(AuditEvent[] auditEventGroup)
        {
            _log.LogInformation("Calculating duration by using {eventsCount} events", auditEventGroup.Length);

            if (auditEventGroup.Length == 0)
            {
                _log.LogInformation("No audit events were found, skipping calculation");
                return;
            }

            var data = GetDataForCalculations(auditEventGroup);

            if (data.VirtualVpnEventsToday.Count == 0 && data.VirtualVpnEventsYesterday.Count == 0)
            {
                // The last OS event, not the last VPN one, decides here: with the machine inactive
                // and no OS activity inside VPN spans, a recalculation would have nothing new to
                // add.
                var lastKnownOsEvent = _auditEventsRepository.GetLast(l => l.AuditTarget == AuditTarget.Os);
                if (lastKnownOsEvent is { State: ActivityState.Inactive })
                {
                    _log.LogInformation("OS is inactive. No need to recalculate vpn uptime");
                    return;
                }
            }

            // Yesterday goes first because its out value, the real events dated yesterday (null
            // when there are none), feeds the fail-safe check and carry-over in CalculateToday.
            CalculateYesterday(out var yesterdaysEvents, data.VpnEventsByDate,
                data.VirtualVpnEventsYesterday, data.CalculationsByDate, data.LatestVpnAuditEventBeforeYesterday);
            CalculateToday(data.VpnEventsByDate, data.VirtualVpnEventsToday, yesterdaysEvents, data.VirtualVpnEventsYesterday, data.CalculationsByDate, data.LatestVpnAuditEventBeforeYesterday);
        }

        
        /// <summary>
        /// Picks one of three sources for yesterday. First, real events merged with virtual ones.
        /// Otherwise, virtual events only. Otherwise, a single Active at midnight when the last
        /// event before yesterday was Active. If none applies, no yesterday record is written. In
        /// the last case CalculateConnectedTime closes the Active at today's midnight, giving 24
        /// hours.
        /// </summary>
        private void CalculateYesterday(out List<AuditEvent>? yesterdaysEvents,
            Dictionary<DateTime, List<AuditEvent>> eventsByDate, List<AuditEvent>? virtualYesterdayEvents,
            Dictionary<DateTime, AuditCalculation> calculationsByDate, AuditEvent? latestAuditEventBeforeYesterday)
        {
            // Events from two days back only feed the carry-over test in GetSplitTimeConnected;
            // they are never counted themselves.
            eventsByDate.TryGetValue(DayBeforeYesterday, out var dayBeforeYesterday);
            if (eventsByDate.TryGetValue(Yesterday, out yesterdaysEvents))
            {
                var allYesterdaysEvents = new List<AuditEvent>(yesterdaysEvents ?? new List<AuditEvent>());
                allYesterdaysEvents.AddRange(virtualYesterdayEvents ?? new List<AuditEvent>());
                allYesterdaysEvents = allYesterdaysEvents?.OrderBy(l => l.TimeStamp).ToList();
                _log.LogInformation("Found events that started yesterday: {events}", allYesterdaysEvents);
                UpdateYesterdayCalculations(calculationsByDate, allYesterdaysEvents ?? new List<AuditEvent>(),
                    AuditTarget.Vpn, dayBeforeYesterday ?? new List<AuditEvent>(), latestAuditEventBeforeYesterday);
            }
            else if(virtualYesterdayEvents?.Count > 0)
            {
                var orderedVirtualYesterDayEvents = virtualYesterdayEvents.OrderBy(l => l.TimeStamp).ToList();
                // A leading Inactive has no Active before it within yesterday. If the connection
                // was already open before yesterday, an Active at midnight lets that Inactive
                // close a span starting at 00:00.
                if (orderedVirtualYesterDayEvents[0].State == ActivityState.Inactive && latestAuditEventBeforeYesterday?.State == ActivityState.Active)
                {
                    orderedVirtualYesterDayEvents.Insert(0, new AuditEvent(Yesterday, ActivityState.Active, 
                        AuditTarget.Vpn, EventSource.ServiceProcess, _sessionId));
                }
                _log.LogInformation("Found no real events from yesterday, but have virtual events created from OS events");
                UpdateYesterdayCalculations(calculationsByDate, orderedVirtualYesterDayEvents,
                    AuditTarget.Vpn, dayBeforeYesterday ?? new List<AuditEvent>(), latestAuditEventBeforeYesterday);
            }
            else if (latestAuditEventBeforeYesterday?.State == ActivityState.Active)
            {
                var artificialEvent = new AuditEvent(Yesterday, ActivityState.Active, 
                    AuditTarget.Vpn, EventSource.ServiceProcess, _sessionId);
                _log.LogInformation("Found no events from yesterday, but last know event indicates active connection, created artificial event: {event}", artificialEvent);
                UpdateYesterdayCalculations(calculationsByDate, new List<AuditEvent> { artificialEvent },
                    AuditTarget.Vpn, dayBeforeYesterday ?? new List<AuditEvent>(), latestAuditEventBeforeYesterday);
            }
        }

        private void CalculateToday(Dictionary<DateTime, List<AuditEvent>> allEventsByDate,
            List<AuditEvent>? virtualTodayEvents, List<AuditEvent> yesterdaysEvents, 
            List<AuditEvent>? virtualYesterdayEvents, Dictionary<DateTime, AuditCalculation> calculationsByDate,
            AuditEvent? latestEventBeforeYesterday)
        {
            // Seeds today's list. If the newest event before yesterday belongs to this session and
            // yesterday had no real events, its state is copied to today's midnight. Example:
            // connected Active three days ago in this session with nothing since gives an Active
            // at 00:00 today, counted up to now.
            var faulSafeList = new List<AuditEvent>();
            if (latestEventBeforeYesterday is not null && latestEventBeforeYesterday.SessionId == _sessionId)
            {
                if (latestEventBeforeYesterday.TimeStamp.Date != _dateTimeProvider.Today
                    && yesterdaysEvents.IsNullOrEmpty())
                {
                    faulSafeList.Add(new AuditEvent(_dateTimeProvider.Today, latestEventBeforeYesterday.State,
                        latestEventBeforeYesterday.AuditTarget,
                        latestEventBeforeYesterday.Source, _sessionId));
                }
            }
            
            // Real events for today choose the merging path. Without them, the last VPN state
            // before today decides whether an artificial Active is added.
            if (allEventsByDate.TryGetValue(Today, out var todayEvents))
            {
                CalculateTodayBasedOnRealTodayEvents(virtualTodayEvents, yesterdaysEvents, virtualYesterdayEvents, calculationsByDate, todayEvents, faulSafeList);
            }
            else
            {
                CalculateTodayBasedOnArtificialTodayEvents(virtualTodayEvents, yesterdaysEvents, virtualYesterdayEvents, calculationsByDate, faulSafeList);
            }
            
        }

        private void CalculateTodayBasedOnArtificialTodayEvents(List<AuditEvent>? virtualTodayEvents,
            List<AuditEvent> yesterdaysEvents, 
            List<AuditEvent>? virtualYesterdayEvents,
            Dictionary<DateTime, AuditCalculation> calculationsByDate, List<AuditEvent> mergedTodaysEvents)
        {
            // Today has no real events, so an Active at midnight stands in for them when the last
            // VPN event before today is Active. Today's total then runs from midnight until the
            // first Inactive, or until now if none follows.
            var artificialEvent = new AuditEvent(_dateTimeProvider.Now.Date, ActivityState.Active, 
                AuditTarget.Vpn, EventSource.ServiceProcess, _sessionId);
            // Copied to a local so the lambda filters against one fixed midnight rather than
            // re-reading the clock.
            var today = Today;
            // Read from the repository, not from the passed events, and compared strictly before
            // midnight, so an event exactly at 00:00 today is excluded.
            var lastVpnEventBeforeToday = _auditEventsRepository.GetLast(l => l.AuditTarget != AuditTarget.Os && l.TimeStamp < today);
            if (virtualTodayEvents is not null)
            {
                mergedTodaysEvents.AddRange(virtualTodayEvents);
            }
            if (lastVpnEventBeforeToday?.State == ActivityState.Active)
            {
                _log.LogInformation("No events for today, using artificial event : {event}", artificialEvent);
                // If the fail-safe seed already holds an Active at midnight for this session, this
                // second one is skipped as a duplicate in CalculateConnectedTime, so time is not
                // doubled.
                mergedTodaysEvents.Add(artificialEvent);
            }
            mergedTodaysEvents = mergedTodaysEvents.OrderBy(l => l.TimeStamp).ToList();

            // Yesterday's real and virtual events are only used to decide carry-over into today,
            // never summed here.
            var allYesterdaysEvents = new List<AuditEvent>(yesterdaysEvents ?? new List<AuditEvent>());
            if (virtualYesterdayEvents is not null)
            {
                allYesterdaysEvents.AddRange(virtualYesterdayEvents);
            }
            allYesterdaysEvents = allYesterdaysEvents.OrderBy(l => l.TimeStamp).ToList();

            UpdateTodayCalculations(calculationsByDate,
                mergedTodaysEvents, AuditTarget.Vpn, allYesterdaysEvents);
        }

        /// <summary>
        /// Merges the fail-safe seed, today's real events and today's virtual events into one list
        /// sorted by time before totalling.
        /// </summary>
        private void CalculateTodayBasedOnRealTodayEvents(List<AuditEvent>? virtualTodayEvents,
            List<AuditEvent> yesterdaysEvents, 
            List<AuditEvent>? virtualYesterdayEvents,
            Dictionary<DateTime, AuditCalculation> calculationsByDate, List<AuditEvent>? todayEvents, List<AuditEvent> mergedTodaysEvents)
        {
            if (todayEvents is not null)
            {
                mergedTodaysEvents.AddRange(todayEvents);
            }
            if (virtualTodayEvents is not null)
            {
                mergedTodaysEvents?.AddRange(virtualTodayEvents);
            }

            mergedTodaysEvents = mergedTodaysEvents?.OrderBy(l => l.TimeStamp).ToList();

            // A null list of real yesterday events is treated as empty.
            var allYesterdaysEvents = new List<AuditEvent>(yesterdaysEvents ?? Enumerable.Empty<AuditEvent>());
            if (virtualYesterdayEvents is not null)
            {
                allYesterdaysEvents.AddRange(virtualYesterdayEvents);
            }
            allYesterdaysEvents = allYesterdaysEvents.OrderBy(l => l.TimeStamp).ToList();

            _log.LogInformation("Updating calculation with today's events: {events}", mergedTodaysEvents);
            UpdateTodayCalculations(calculationsByDate, mergedTodaysEvents ?? new List<AuditEvent>(), AuditTarget.Vpn,
                allYesterdaysEvents);
        }

        /// <summary>
        /// LatestVpnAuditEventBeforeYesterday is the newest non-OS event strictly before
        /// yesterday's midnight. It tells whether a connection was still open when yesterday began.
        /// </summary>
        private DataForCalculations GetDataForCalculations(AuditEvent[] vpnAuditEvents)
        {
            // Duplicate calculations for one date are reduced to one with MelranexDistinctBy, so
            // ToDictionary does not throw on a repeated key.
            var dataForCalculations = new DataForCalculations
            {
                CalculationsByDate = _auditCalculationsRepository.GetSince(Yesterday)
                    .Where(l => l.Target == AuditTarget.Vpn)
                    .MelranexDistinctBy(x=> x.Created.Date)
                    .ToDictionary(x => x.Created.Date),
                VpnEventsByDate = vpnAuditEvents.GroupBy(x => x.TimeStamp.Date)
                    .MelranexDistinctBy(y => y.Key)
                    .ToDictionary(x => x.Key, x => x.ToList()),
                LatestVpnAuditEventBeforeYesterday = vpnAuditEvents
                    .Where(e => e.TimeStamp < Yesterday)
                    .OrderByDescending(e => e.TimeStamp)
                    .FirstOrDefault(),
            };


            // Virtual events are split by day here so each day's total only sees OS activity from
            // that day.
            var (virtualVpnEventsToday, virtualVpnEventsYesterday) = GetVirtualVpnEventsFromOsEvents(vpnAuditEvents);

            dataForCalculations.VirtualVpnEventsToday = virtualVpnEventsToday;
            dataForCalculations.VirtualVpnEventsYesterday = virtualVpnEventsYesterday;

            return dataForCalculations;
        }

        /// <summary>
        /// Both returned lists come from ToList and are never null. Today's list covers timestamps
        /// from today's midnight onward, and yesterday's covers [Yesterday, Today).
        /// </summary>
        private (List<AuditEvent>?, List<AuditEvent> )
            GetVirtualVpnEventsFromOsEvents(AuditEvent[] vpnAuditEvents)
        {
            var osEvents = _auditEventsRepository.GetAll().Where(l => l.AuditTarget == AuditTarget.Os).ToArray();
            
            var validVirtualEvents = GetVirtualVpnEventsBetweenActiveVpnStates(vpnAuditEvents, osEvents);

            var virtualTodayEvents = validVirtualEvents.Where(l => l.TimeStamp >= Today).ToList() ?? new List<AuditEvent>();
            var virtualYesterdayEvents = validVirtualEvents
                .Where(l => l.TimeStamp < Today && l.TimeStamp >= Yesterday).ToList() ?? new List<AuditEvent>();
            _log.LogInformation("Discovered virtual today events: {virtualTodayEvents}", virtualTodayEvents);
            _log.LogInformation("Discovered virtual yesterday's events: {virtualYesterdayEvents}", virtualYesterdayEvents);

            return (virtualTodayEvents, virtualYesterdayEvents);
        }

        /// <summary>
        /// Walks VPN events in pairs from EventsFinder. For each connect with a same-session
        /// disconnect, OS events in [connect, disconnect) are copied as VPN events of this session.
        /// An open connect is extended to Now. A disconnect without a connect is only logged, and
        /// pairs from different sessions add nothing. Example: VPN Active 09:00 to Inactive 12:00
        /// with OS Inactive 10:00 and OS Active 10:30 yields 1h plus 1.5h = 2.5h instead of 3h.
        /// </summary>
        private List<AuditEvent> GetVirtualVpnEventsBetweenActiveVpnStates(AuditEvent[] vpnAuditEvents, AuditEvent[] osEvents)
        {
            var validVirtualEvents = new List<AuditEvent>();
            var vpnEventsFinder = new EventsFinder(vpnAuditEvents);

            while (vpnEventsFinder.CanGetNext())
            {
                    (AuditEvent?, AuditEvent?) nextPair = vpnEventsFinder.GetNextPair();
                    var (connectEvent, disconnectEvent) = nextPair;
                    if (connectEvent is null && disconnectEvent is not null)
                    {
                        _log.LogWarning("Found VPN disconnect, but no connect: {disconnect}", disconnectEvent);
                    }

                    if (connectEvent is not null && disconnectEvent is not null
                        && connectEvent.SessionId == disconnectEvent.SessionId)
                    {
                        CreateVirtualEvents(connectEvent.TimeStamp, disconnectEvent.TimeStamp);
                    }

                    if (connectEvent is not null && disconnectEvent is null)
                    {
                        CreateVirtualEvents(connectEvent.TimeStamp, _dateTimeProvider.Now);
                    }
            }

            return validVirtualEvents;

            // Captures osEvents and validVirtualEvents from the enclosing method. The end bound is
            // exclusive, so an OS event exactly at the disconnect time is not copied.
            void CreateVirtualEvents(DateTime from, DateTime to)
            {
                var virtualEvents = osEvents
                    .Where(l => l.TimeStamp >= from && l.TimeStamp < to)
                    .Select(l => new AuditEvent(l.TimeStamp, l.State, 
                        AuditTarget.Vpn, EventSource.ServiceProcess, _sessionId))
                    .ToArray();
                validVirtualEvents.AddRange(virtualEvents);
            }
        }

        /// <summary>
        /// Yesterday's total is the spans inside yesterday plus time carried over from before
        /// midnight. An existing record is changed only if not yet final. A missing one is created
        /// already final, so later runs cannot alter it.
        /// </summary>
        private void UpdateYesterdayCalculations(
            Dictionary<DateTime, AuditCalculation> calculationsByDate, 
            List<AuditEvent> yesterdaysEvents, 
            AuditTarget auditTarget,
            List<AuditEvent> dayBeforeYesterdayEvents, 
            AuditEvent? latestAuditEventBeforeYesterday)
        {
            var yesterdayTotalTime = CalculateConnectedTime(yesterdaysEvents);
            var carryOverTime = GetYesterdaySplitTimeConnected(yesterdaysEvents,
                dayBeforeYesterdayEvents, Yesterday, Today, latestAuditEventBeforeYesterday);
            _log.LogInformation(
                "Total time from yesterdayEvents: {yesterdayTotalTime}, Cary over from day before: {carryOverTime}",
                yesterdayTotalTime, carryOverTime);
            // Example: 5h of closed spans yesterday plus a 1h carry-over from an Active at 23:00
            // the day before gives 6h.
            var calculatedTime = yesterdayTotalTime + carryOverTime;

            if (calculationsByDate.TryGetValue(key: Yesterday, out var yesterdayCalculation))
            {
                _log.LogInformation(
                    "Found yesterday's calculation ({yesterdayCalculation}). Trying to update with duration: {calculatedTime}",
                    yesterdayCalculation, calculatedTime);
                UpdateExistingYesterdayCalculation(yesterdayCalculation, calculatedTime);
            }
            else
            {
                // The record is dated by the local Yesterday value, while its Updated value is the
                // current UTC time.
                var newCalculation = new AuditCalculation(Yesterday, _dateTimeProvider.UtcNow,
                    calculatedTime, auditTarget)
                    {
                        IsFinal = true
                    };
                _log.LogInformation("Yesterday's calculation not found. Creating a new one: {calculation}", newCalculation);
                _auditCalculationsRepository.Create(calculation: newCalculation);
            }
        }

        /// <summary>
        /// Today's total is spans within today plus carry-over from an Active left open yesterday.
        /// An existing record is overwritten on every run, and a missing one is created dated by
        /// the current UTC time and not final.
        /// </summary>
        private void UpdateTodayCalculations(
            Dictionary<DateTime, AuditCalculation> calculationsByDate, 
            List<AuditEvent> todayEvents,
            AuditTarget auditTarget, 
            List<AuditEvent> yesterdayEvents)
        {
            var connectedTime = CalculateConnectedTime(todayEvents);
            var carryOverTime = GetSplitTimeConnected(todayEvents,
                yesterdayEvents, Today, _dateTimeProvider.Now);
            _log.LogInformation(
                "Total time from today's event: {connected}, Cary over for today: {carryOver}",
                connectedTime, carryOverTime);

            var calculatedTime = connectedTime + carryOverTime;
            if (calculationsByDate.TryGetValue(key: Today, out var todayCalculation))
            {
                _log.LogInformation(
                    "Found today's calculation ({yesterday}). Trying to update with duration: {events}",
                    todayCalculation, calculatedTime);
                // No final check here: today's record keeps moving until startup finalization or
                // yesterday's pass finalizes it.
                UpdateExistingTodayCalculation(todayEvents, todayCalculation, calculatedTime);
            }
            else
            {
                var newCalculation = new AuditCalculation(_dateTimeProvider.UtcNow, _dateTimeProvider.UtcNow,
                    calculatedTime, auditTarget);
                _log.LogInformation("Today's calculation not found. Creating a new one: {calculation}", newCalculation);
                _auditCalculationsRepository.Create(calculation: newCalculation);
            }
        }

        private void UpdateExistingTodayCalculation(IList<AuditEvent> todayEvents, AuditCalculation todayCalculation,
            TimeSpan calculatedTime)
        {
            _log.LogInformation("Updating today calculation, today calculation: {todayCalculation}, session id: {sessionId}", todayCalculation.SessionDuration, _sessionId);
            _log.LogInformation("Updating today calculation, lastEvent: {lastEvent}, session id: {sessionId}", todayEvents.LastOrDefault(), _sessionId);
            todayCalculation.SessionDuration = calculatedTime;
            _auditCalculationsRepository.Update(todayCalculation);
            _log.LogInformation("Updating today calculation finished, new today calculation: {todayCalculation}, session id: {sessionId}", todayCalculation.SessionDuration, _sessionId);
        }

        /// <summary>
        /// A final calculation is never overwritten. After a restart, FinalizeExistingCalculations
        /// has already marked the previous day final, so it keeps the value from its last periodic
        /// run.
        /// </summary>
        private void UpdateExistingYesterdayCalculation(AuditCalculation yesterdayCalculation, TimeSpan calculatedTime)
        {
            if (yesterdayCalculation.IsFinal)
            {
                return;
            }

            yesterdayCalculation.IsFinal = true;
            yesterdayCalculation.SessionDuration = calculatedTime;

            _auditCalculationsRepository.Update(yesterdayCalculation);
        }

        /// <summary>
        /// Counts the stretch from startTime (midnight) to the day's first event when that event is
        /// Inactive and the previous day's last event is an Active of the same session.
        /// CalculateConnectedTime ignores such a leading Inactive, because no Active precedes it.
        /// Example: Active 22:00 yesterday and Inactive 01:30 today gives 1h30m. Both times are
        /// converted to UTC before subtracting.
        /// </summary>
        private TimeSpan GetSplitTimeConnected(IEnumerable<AuditEvent> todayEvents,
            IEnumerable<AuditEvent> yesterdayEvents, DateTime startTime, DateTime endTime)
        {
            var todayEventsSorted = todayEvents.OrderBy(x => x.TimeStamp).ToArray();
            var yesterdayEventsSorted = yesterdayEvents.OrderBy(x => x.TimeStamp).ToArray();
            var firstEvent = todayEventsSorted.FirstOrDefault();
            if (firstEvent is not null
                && firstEvent.State == ActivityState.Inactive)
            {
                var lastYesterdayEvent = yesterdayEventsSorted.LastOrDefault();
                if (lastYesterdayEvent is not null
                    && lastYesterdayEvent.State == ActivityState.Active
                    && lastYesterdayEvent.SessionId == firstEvent.SessionId)
                {
                    return firstEvent.TimeStamp.ToUniversalTime() - startTime.ToUniversalTime();
                }
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Adds midnight-to-first-Inactive when there were no day-before-yesterday events but this
        /// session's latest earlier event is Active. That covers a connection opened several days
        /// back. The two additions never overlap: the inner one needs the day-before list to be
        /// non-empty, and this one needs it empty.
        /// </summary>
        private TimeSpan GetYesterdaySplitTimeConnected(IEnumerable<AuditEvent> yesterdayEvents,
            List<AuditEvent> dayBeforeYesterdayEvents, DateTime startTime, DateTime endTime,
            AuditEvent? latestAuditEventBeforeYesterday)
        {
            var splitTime = GetSplitTimeConnected(yesterdayEvents, dayBeforeYesterdayEvents, startTime, endTime);
            var firstEvent = yesterdayEvents.OrderBy(x => x.TimeStamp).ToArray().FirstOrDefault();
            if (firstEvent is not null
                && firstEvent.State == ActivityState.Inactive
                && dayBeforeYesterdayEvents.Count == 0
                && latestAuditEventBeforeYesterday is not null
                && latestAuditEventBeforeYesterday.State == ActivityState.Active
                && latestAuditEventBeforeYesterday.SessionId == _sessionId)
            {
                _log.LogInformation("There are no day before yesterday events, connection started some time earlier");
                // Example: latest earlier event Active three days ago and yesterday's first event
                // Inactive at 07:15 adds 7h15m.
                splitTime += firstEvent.TimeStamp - firstEvent.TimeStamp.Date;
            }

            return splitTime;
        }

        /// <summary>
        /// Works on a copy, so the caller's list is unchanged. A trailing Active in input order is
        /// closed with an Inactive at Now if its date is today, otherwise at today's midnight.
        /// Example: with Now at 14:00, a lone Active at 09:00 gives 5h.
        /// </summary>
        private TimeSpan CalculateConnectedTime(List<AuditEvent> todayEvents)
        {
            var todaySortedEvents = new List<AuditEvent>(todayEvents);
            
            var latestEvent = todaySortedEvents.LastOrDefault();
            if (latestEvent is not null && latestEvent.State == ActivityState.Active)
            {
                _log.LogInformation("Last know calculation event is active, inserting virtual event to close the session");

                var virtualEventTimeStamp = latestEvent.TimeStamp.Date == _dateTimeProvider.Today
                    ? _dateTimeProvider.Now
                    : _dateTimeProvider.Today;
                todaySortedEvents.Add(new AuditEvent(virtualEventTimeStamp, ActivityState.Inactive, 
                    AuditTarget.Vpn, EventSource.ServiceProcess, _sessionId));
            }

            // Sorting after the append puts the closing Inactive in time order even if the input
            // was not strictly ordered.
            todaySortedEvents = todaySortedEvents.OrderBy(l => l.TimeStamp).ToList();
            _log.LogInformation("Calculation total connected time from today's events: {events}", todaySortedEvents);

            var result = TimeSpan.Zero;
            AuditEvent? lastKnownPreviousEvent = null;
            AuditEvent? activeEvent = null;
            foreach (var current in todaySortedEvents)
            {
                // Example: Active 08:00 and Active 08:05 in one session, then Inactive 10:00,
                // gives 2h. The second Active is skipped, so the span starts at 08:00.
                if (lastKnownPreviousEvent?.State == current.State &&
                    lastKnownPreviousEvent.SessionId == current.SessionId)
                {
                    // if last known and current state is the same, that means it is a duplicate
                    continue;
                }

                if (current.State == ActivityState.Active)
                {
                    // A new Active from a different session replaces the start, so any earlier
                    // open span without its own Inactive is dropped.
                    activeEvent = current;
                    lastKnownPreviousEvent = current;
                }
                else
                {
                    // Either disconnected event was minted, without valid active or app relaunch event before that
                    if (lastKnownPreviousEvent is not null && activeEvent is not null && lastKnownPreviousEvent.State != ActivityState.Inactive)
                    {
                        // Measures from the most recent counted Active. A repeated Inactive, or
                        // one with nothing before it, adds nothing.
                        result += current.TimeStamp - activeEvent.TimeStamp;
                    }

                    lastKnownPreviousEvent = current;
                }
            }

            _log.LogInformation("The total is: {total}", result);
            return result;
        }

        /// <summary>
        /// Called only from OnAfterInit, before any periodic run. It compares each record's Created
        /// date with the local Today.
        /// </summary>
        private void FinalizeExistingCalculations()
        {
            _log.LogInformation("Service was down, marking all older than today calculations as final.");
            // Any calculation whose date is not today is finalized at startup so that downtime
            // cannot change totals for days already past.
            var ended = _auditCalculationsRepository.GetAll().Where(x => x.Created.Date != Today).ToList();
            ended.ForEach(x => x.IsFinal = true);
            // All finalized records are saved in a single Update call.
            _auditCalculationsRepository.Update(ended);
        }
    }
}
