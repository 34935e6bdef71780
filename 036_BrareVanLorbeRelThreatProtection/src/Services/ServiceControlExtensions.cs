/*
 * Refreshes a service controller and reads its status, turning any exception into null so callers
 * see an unreadable service as an unknown status.
 */
using System;
using System.ServiceProcess;
using ServiceController = global::ServiceControl.IServiceController;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal static class ServiceControlExtensions
{
    internal static ServiceControllerStatus? TryGetStatus(this ServiceController sc)
    {
        try
        {
            sc.Refresh();
            return sc.Status;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
