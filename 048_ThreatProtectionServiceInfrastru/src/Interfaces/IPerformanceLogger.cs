using System;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// Runs an action or a function and logs how long it took under the given method name. The
    /// function's result is returned.
    /// </summary>
    public interface IPerformanceLogger
    {
        void LogExecutionTime(Action action, string methodName);
        T LogExecutionTime<T>(Func<T> func, string methodName);
    }
}
