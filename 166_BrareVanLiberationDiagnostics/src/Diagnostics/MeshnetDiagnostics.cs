/*
 * Output reports one line saying whether the RemoteAccess service is running. The two public
 * methods separately turn auditing of Filtering Platform Connection events on or off through
 * auditpol. They use a one-minute timeout and the same true flag that PnputilDiagnostics passes as
 * elevated. Output never calls them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.OS.Win32Services;
using static BrareVan.Liberation.OS.Processing.ProcessStarterExtensions;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class MeshnetDiagnostics : IDiagnostics
{
    public async Task<IEnumerable<string>> Output() => GetMeshnetInfo();

    public void EnableAuditPolicy()
    {
        new ProcessStarter() { TimeOut = TimeSpan.FromMinutes(1) }.Cmd("auditpol", true,
            "/set /subcategory:\"Filtering Platform Connection\" /success:enable /failure:enable");
    }

    public void DisableAuditPolicy()
    {
        new ProcessStarter() { TimeOut = TimeSpan.FromMinutes(1) }.Cmd("auditpol", true,
            "/set /subcategory:\"Filtering Platform Connection\" /success:disable /failure:disable");
    }

    private static IEnumerable<string> GetMeshnetInfo()
    {
        var serviceManager = new Win32ServiceManager("RemoteAccess");
        yield return serviceManager.IsServiceRunning()
            ? "RemoteAccess service = Enabled"
            : "RemoteAccess service = Disabled";
    }
}
