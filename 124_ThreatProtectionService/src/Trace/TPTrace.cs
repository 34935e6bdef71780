/*
 * Emits service lifetime milestones as events of the EventSource named "BrareVan-TPService"
 * through the single static Log instance. Paired Start and Stop events bracket sandbox
 * initialization, building the dependency-injection container and stopping features. ExecuteStep
 * reports a ServiceExecuteStep as an integer.
 */
using System.Diagnostics.Tracing;


namespace ThreatProtectionService.Trace;

[EventSource(Name = "BrareVan-TPService")]
internal class TPTrace : EventSource
{
    public static TPTrace Log { get; } = new();

    /// <summary>
    /// Each Event attribute id must equal the id passed to WriteEvent in its method.
    /// </summary>
    [Event(1, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
    internal void SandboxInitializeStart()
    {
        WriteEvent(1);
    }

    [Event(2, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
    internal void SandboxInitializeStop()
    {
        WriteEvent(2);
    }

    [Event(3, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
    internal void DIBuildStart()
    {
        WriteEvent(3);
    }

    [Event(4, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
    internal void DIBuildStop()
    {
        WriteEvent(4);
    }

    [Event(5, Level = EventLevel.Informational, Keywords = Keywords.Lifetime | Keywords.Features)]
    internal void FeaturesStopStart()
    {
        WriteEvent(5);
    }

    [Event(6, Level = EventLevel.Informational, Keywords = Keywords.Lifetime | Keywords.Features)]
    internal void FeaturesStopStop()
    {
        WriteEvent(6);
    }

    [Event(7, Level = EventLevel.Informational, Keywords = Keywords.Lifetime)]
    internal void ExecuteStep(ServiceExecuteStep step)
    {
        // The step is written as the enum's integer value, from Construct = 0 up to
        // FeaturesInitialized = 9, so inserting members shifts the recorded numbers.
        WriteEvent(7, (int)step);
    }

    public class Keywords
    {
        /// <summary>
        /// Keyword values are bit flags, which lets events combine them as Lifetime | Features.
        /// </summary>
        public const EventKeywords Lifetime = (EventKeywords)2;
        public const EventKeywords Features = (EventKeywords)4;
    }
}

internal enum ServiceExecuteStep
{
    Construct,
    Startup,
    WaitingForExitSignal,
    Stopping,
    WaitingForSettings,
    SettingsReady,
    PipeHostStart,
    PipeHostStarted,
    FeaturesInitialize,
    FeaturesInitialized
}
