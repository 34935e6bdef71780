/*
 * Contract for handing an exception to a crash reporter.
 */
using System;
using System.CodeDom.Compiler;
using Serilog.Debugging;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.InProcess;

public interface ICrashReporter
{
    void Report(Exception exception);
}
