using System;

namespace UpdaterWindowsService.Interfaces.CrashReporting
{
    public interface ICrashReporter
    {
        void ReportException(Exception exception, string? productName = null);
    }
}
