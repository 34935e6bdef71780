/*
 * Reads and stops Windows device driver services through ServiceController.GetDevices, turning
 * each one into a string-based ServiceDescriptor. StopDevice looks the driver up by name, ignoring
 * case. It then asks the driver to stop and checks that it is still listed. Finally it waits up to
 * five seconds for the Stopped state.
 */
namespace BrareVan.CaldeTo.Utils;

using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using Interfaces;
using Model;

[SuppressMessage(
    "Microsoft.Portability",
    "CA1416"
    )]
public class ServiceInteractor : IServiceInteractor
{
    public ServiceDescriptor[] GetMachineDevices() => ServiceController.GetDevices()
        .Select(
            l => new ServiceDescriptor(
                l.ServiceName,
                l.StartType.ToString(),
                l.Status.ToString())
            ).ToArray();

    public ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate)
    {
        // With no match, the result is the all-empty descriptor, which callers can test with
        // IsEmpty.
        var service = ServiceController.GetDevices().FirstOrDefault(predicate);
        return service is null
            ? new ServiceDescriptor()
            : new ServiceDescriptor(service.ServiceName, service.StartType.ToString(), service.Status.ToString());
    }

    public void StopDevice(string name)
    {
        var serviceController = GetServiceControllerByName(name);

        // A driver that is missing or already stopped returns quietly, so a repeated call does
        // nothing.
        if (serviceController is null || serviceController.Status == ServiceControllerStatus.Stopped)
        {
            return;
        }

        serviceController.Stop();

        // This is a fresh lookup; if the driver is no longer listed after the stop request, the
        // wait is skipped.
        if (GetServiceControllerByName(name) is null)
        {
            return;
        }

        serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(5));

        if (serviceController.Status != ServiceControllerStatus.Stopped)
        {
            throw new TimeoutException(
                $"Timeout waiting on service '{serviceController.ServiceName}' to stop. Service status = {serviceController.Status}"
                );
        }
    }

    private static ServiceController? GetServiceControllerByName(string name) => ServiceController.GetDevices()
        .FirstOrDefault(
            l => l.ServiceName.Equals(
                name, StringComparison.InvariantCultureIgnoreCase)
            );
}
