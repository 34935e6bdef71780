using System;
using BrareVan.Infrastructure.Logging.InProcess;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Logging;

/// <summary>
/// Sends the exceptions the in-process logging reports through the service's crash reporting;
/// resolved lazily, since crash reporting itself logs.
/// </summary>
public class InProcessCrashReporter(Lazy<ICrashReporting> crashReporting) : ICrashReporter
{
    public void Report(Exception exception) => crashReporting.Value.SendException(exception);
}
