using System;
using System.Linq;
using System.ServiceProcess;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils
{
    /// <summary>
    /// Covers driver services only, since ServiceController.GetDevices lists kernel and file system
    /// drivers.
    /// </summary>
    public class ServiceInteractor : IServiceInteractor
    {
        public ServiceDescriptor[] GetMachineDevices()
        {
            return ServiceController.GetDevices().
                Select(l => new ServiceDescriptor(
                l.ServiceName,
                l.StartType.ToString(),
                l.Status.ToString())).
                ToArray();
        }

        /// <summary>
        /// Returns a descriptor with IsEmpty set, never null, when nothing matches.
        /// </summary>
        public ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate)
        {
            var controller = 
                ServiceController.GetDevices().FirstOrDefault(predicate);
            return controller == null
                ? new ServiceDescriptor()
                : new ServiceDescriptor(
                    controller.ServiceName,
                    controller.StartType.ToString(),
                    controller.Status.ToString());
        }

        /// <summary>
        /// Does nothing if no driver service has that name or it is already stopped.
        /// </summary>
        public void StopDevice(string name)
        {
            var serviceController = GetServiceControllerByName(name);

            if (serviceController == null)
                return;

            if (serviceController.Status != ServiceControllerStatus.Stopped)
            {
                serviceController.Stop();

                // Re-queried after Stop; if the service is gone by then, there is nothing to wait
                // on.
                if (GetServiceControllerByName(name) == null)
                    return;

                // WaitForStatus refreshes Status and waits at most 5 seconds.
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped,
                    TimeSpan.FromSeconds(5));

                if (serviceController.Status != ServiceControllerStatus.Stopped)
                    throw new System.TimeoutException(
                        $"Timeout waiting on service '{serviceController.ServiceName}' to stop. Service status = {serviceController.Status}");
            }
        }

        private ServiceController GetServiceControllerByName(string name)
        {
            // Name match is case-insensitive.
            return ServiceController.GetDevices().FirstOrDefault(l => l.ServiceName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
