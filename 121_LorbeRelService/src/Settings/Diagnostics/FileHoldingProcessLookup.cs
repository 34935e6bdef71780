using System;
using System.Collections.Generic;

#nullable enable

namespace LorbeRel.Service.Settings.Diagnostics;

/// <summary>
/// Looks up which processes currently hold a file open, using the
/// Windows Restart Manager.
/// </summary>
internal static class FileHoldingProcessLookup
{
    /// <summary>Documented RmStartSession session-key buffer length.</summary>
    private const int SessionKeyLength = 33;

    /// <returns>Human-readable "Name (PID n, type x[, service s])" entries;
    /// empty when nothing holds it or the lookup is unavailable.</returns>
    public static IReadOnlyList<string> GetProcessesHoldingFile(string filePath)
    {
        // Every early return hands back this list empty, so callers cannot tell "no holder" apart
        // from "lookup failed".
        var culprits = new List<string>();
        try
        {
            Span<char> sessionKey = stackalloc char[SessionKeyLength];
            // The Restart Manager session must be ended once it is started. The inner finally
            // guarantees that on every path after this call.
            if (Windows.Win32.PInvoke.RmStartSession(out var session, sessionKey) !=
                Windows.Win32.Foundation.WIN32_ERROR.ERROR_SUCCESS)
            {
                return culprits;
            }

            try
            {
                // Only the one file is registered, with no processes or services, so the list
                // holds just the holders of this path.
                if (Windows.Win32.PInvoke.RmRegisterResources(session, [ filePath ], default, default) !=
                    Windows.Win32.Foundation.WIN32_ERROR.ERROR_SUCCESS)
                {
                    return culprits;
                }

                // Standard two-phase call: empty buffer tells us the count.
                uint needed = 0;
                uint count = 0;
                // The first call passes a zero-length buffer. It expects ERROR_MORE_DATA with the
                // required count; success here means nothing holds the file.
                if (Windows.Win32.PInvoke.RmGetList(session, out needed, ref count, default!, out _) !=
                    Windows.Win32.Foundation.WIN32_ERROR.ERROR_MORE_DATA ||
                    needed == 0)
                {
                    return culprits;
                }

                var info = new Windows.Win32.System.RestartManager.RM_PROCESS_INFO[needed];
                // The count can change between the two calls. If more holders appear, the second
                // call fails with ERROR_MORE_DATA and the result stays empty.
                count = needed;
                if (Windows.Win32.PInvoke.RmGetList(session, out needed, ref count, info, out _) !=
                    Windows.Win32.Foundation.WIN32_ERROR.ERROR_SUCCESS)
                {
                    return culprits;
                }

                // The loop uses the count returned by the second call, which can be lower than the
                // allocated length.
                for (uint i = 0; i < count; i++)
                {
                    var p = info[i];
                    var service = p.strServiceShortName.ToString();
                    // The service suffix is added only for service holders, for example
                    // "svchost.exe (PID 1234, type 3, service 'x')".
                    var svc = string.IsNullOrEmpty(service) ? "" : $", service '{service}'";
                    culprits.Add($"{p.strAppName} (PID {p.Process.dwProcessId}, type {p.ApplicationType}{svc})");
                }
            }
            finally
            {
                // The return code is ignored here, because a failure to close would only hide the
                // result already gathered.
                _ = Windows.Win32.PInvoke.RmEndSession(session);
            }
        }
        catch
        {
            // Best-effort diagnostics only; never take the caller down.
        }

        return culprits;
    }
}
