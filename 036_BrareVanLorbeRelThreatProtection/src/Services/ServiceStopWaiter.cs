using System;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services
{
    /// <summary>
    /// Waits for a Windows service to fully stop.
    /// </summary>
    internal class ServiceStopWaiter : IServiceStopWaiter
    {
        /// <summary>
        /// Waits for the specified Windows service to fully stop.
        /// </summary>
        /// <param name="serviceName">The name of the Windows service to wait for.</param>
        public Task WaitForServiceToStop(string serviceName)
        {
            // Runs on the thread pool because WaitForStatus blocks the calling thread until the
            // status is reached or the wait times out.
            return Task.Run(() =>
            {
                using var serviceController = global::ServiceControl.ServiceControllers.Open(serviceName);
                // If the service has not stopped within 20 seconds, WaitForStatus throws
                // System.ServiceProcess.TimeoutException and the returned task faults.
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(20));
            });
        }
    }
}
