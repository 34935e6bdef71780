using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.CrashReporting;

public interface ICrashReporter
{
    Task SendException(Exception exceptionToSend, bool markExceptionAsHandled = true);
}
