/*
 * Configuration for the step runner: a default abnormal-time threshold of 500 ms, per-step
 * overrides keyed by type or by type name, and an optional sequential scheduler type. Each setter
 * returns the same instance so calls can be chained, and setting a key again replaces its earlier
 * threshold.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Startup.Executors;

namespace BrareVan.LorbeRel.Startup;

public sealed class StartupStepsOptions
{
    public bool VerboseStepLogging { get; set; }
    public TimeSpan DefaultAbnormalTimeThreshold { get; set; } = TimeSpan.FromMilliseconds(500);
    internal Type? SequentialStepSchedulerType { get; private set; }

    private readonly Dictionary<Type, TimeSpan> _abnormalTimeThresholdsByType = new();
    private readonly Dictionary<string, TimeSpan> _abnormalTimeThresholdsByTypeId = new();

    public StartupStepsOptions SetAbnormalTimeThreshold<TStep>(TimeSpan threshold) where TStep : class
    {
        _abnormalTimeThresholdsByType[typeof(TStep)] = threshold;
        return this;
    }

    public StartupStepsOptions SetAbnormalTimeThreshold(string stepTypeId, TimeSpan threshold)
    {
        _abnormalTimeThresholdsByTypeId[stepTypeId] = threshold;
        return this;
    }

    public StartupStepsOptions UseSequentialStepScheduler<TScheduler>()
        where TScheduler : ISequentialStepScheduler
    {
        SequentialStepSchedulerType = typeof(TScheduler);
        return this;
    }
    
    public TimeSpan GetAbnormalTimeThreshold(Type stepType)
    {
        // An entry keyed by the exact Type wins; otherwise the type's simple Name is tried, so a
        // string override matches any type with that Name, whatever its namespace.
        if (_abnormalTimeThresholdsByType.TryGetValue(stepType, out var threshold) ||
            _abnormalTimeThresholdsByTypeId.TryGetValue(stepType.Name, out threshold))
        {
            return threshold;
        }

        return DefaultAbnormalTimeThreshold;
    }
}
