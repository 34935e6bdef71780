/*
 * Emits trace events that mark when each phase of the service's lifetime starts and stops. The
 * phases are sandbox initialization, DI build, after-init, library preload, before and after
 * startup, settings migration, before-shutdown and container dispose. Further events cover named
 * shutdown steps, their errors and timeouts, and an execute-step marker that carries an enum
 * value. Callers write through the shared Log instance, and every event uses the Lifetime keyword,
 * so a listener can enable the whole set with one keyword bit. A tool reading the stream can
 * measure how long each phase took from the gap between its start and stop events.
 */
using System.Diagnostics.Tracing;

namespace LorbeRel.Service.Trace
{
    /// <summary>
    /// ETW-based logging mechanism to capture some standardized events.
    ///
    /// This should help streamline the timeline of the service startup, and look for
    /// any kind of oddities (like infinite loops blocking the service start up).
    /// </summary>
    [EventSource(Name = "BrareVan-AppService")]
    internal class ServiceTrace : EventSource
    {
        /// <summary>
        /// Every caller writes through this one instance, which is created when the type is first
        /// used.
        /// </summary>
        public static ServiceTrace Log { get; } = new ServiceTrace();

        /// <summary>
        /// EventSource reads a nested class named Keywords to name keyword bits in its manifest, so
        /// this class must keep that name.
        /// </summary>
        public class Keywords
        {
            /// <summary>
            /// Lifetime is the only keyword defined, so a session whose keyword mask includes bit
            /// 0x0002 receives every event in this source.
            /// </summary>
            public const EventKeywords Lifetime = (EventKeywords)0x0002;
        }

        /// <summary>
        /// The id in each attribute must match the id passed to WriteEvent. Method names ending in
        /// Start and Stop give EventSource matching start and stop opcodes, so each numbered pair
        /// brackets one phase.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void SandboxInitializeStart() => WriteEvent(1);

        [Event(2, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void SandboxInitializeStop() => WriteEvent(2);

        [Event(3, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void DIBuildStart() => WriteEvent(3);

        [Event(4, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void DIBuildStop() => WriteEvent(4);

        [Event(5, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void AfterInitStart() => WriteEvent(5);

        [Event(6, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void AfterInitStop() => WriteEvent(6);

        [Event(7, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void PreloadLibrariesStart() => WriteEvent(7);

        [Event(8, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void PreloadLibrariesStop() => WriteEvent(8);

        [Event(9, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void BeforeStartupStart() => WriteEvent(9);

        [Event(10, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void BeforeStartupStop() => WriteEvent(10);

        [Event(11, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void AfterStartupStart() => WriteEvent(11);

        [Event(12, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void AfterStartupStop() => WriteEvent(12);

        [Event(13, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void SettingsMigrateStart() => WriteEvent(13);

        [Event(14, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void SettingsMigrateStop() => WriteEvent(14);

        [Event(15, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void OnBeforeShutdownStart() => WriteEvent(15);

        [Event(16, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void OnBeforeShutdownStop() => WriteEvent(16);

        [Event(17, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void ContainerDisposeStart() => WriteEvent(17);

        [Event(18, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void ContainerDisposeStop() => WriteEvent(18);

        /// <summary>
        /// The step name travels as the payload, so one event id covers every shutdown step. Start
        /// and stop events for the same step are paired by that string.
        /// </summary>
        [Event(22, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void ShutdownStepStart(string step) => WriteEvent(22, step);

        [Event(23, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void ShutdownStepStop(string step) => WriteEvent(23, step);

        /// <summary>
        /// Error level keeps this event, and the timeout event below, visible to listeners
        /// filtering at Warning or above, where the informational events are dropped.
        /// </summary>
        [Event(24, Level = EventLevel.Error, Keywords = Keywords.Lifetime)]
        internal void ShutdownStepError(string step, string message) => WriteEvent(24, step, message);

        [Event(26, Level = EventLevel.Error, Keywords = Keywords.Lifetime)]
        internal void ShutdownStepTimeout(string step) => WriteEvent(26, step);

        /// <summary>
        /// The enum is written as its numeric value, so a reader needs ServiceExecuteStep to map
        /// the number back to a step name.
        /// </summary>
        [Event(100, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
        internal void ExecuteStep(ServiceExecuteStep step) => WriteEvent(100, (int)step);
    }
}
