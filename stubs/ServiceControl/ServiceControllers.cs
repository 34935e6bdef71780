// Stand-in for the Windows service control manager. Callers open a service through
// ServiceControllers.Open: on Windows it is the real System.ServiceProcess.ServiceController,
// elsewhere a LocalServiceController that runs the named service as a local process.
using System.ServiceProcess;

namespace ServiceControl;

/// <summary>The members of <see cref="ServiceController"/> that the callers use.</summary>
public interface IServiceController : IDisposable
{
    string ServiceName { get; }

    ServiceControllerStatus Status { get; }

    void Start();

    void Stop();

    void Refresh();

    void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout);
}

public static class ServiceControllers
{
    public static IServiceController Open(string serviceName) =>
        OperatingSystem.IsWindows() ? new WindowsServiceController(serviceName) : new LocalServiceController(serviceName);

    public static IServiceController[] GetServices() =>
        OperatingSystem.IsWindows()
            ? ServiceController.GetServices().Select(s => (IServiceController)new WindowsServiceController(s)).ToArray()
            : LocalServiceController.GetServices();
}

internal sealed class WindowsServiceController(ServiceController controller) : IServiceController
{
    public WindowsServiceController(string serviceName) : this(new ServiceController(serviceName)) { }

    public string ServiceName => controller.ServiceName;
    public ServiceControllerStatus Status => controller.Status;
    public void Start() => controller.Start();
    public void Stop() => controller.Stop();
    public void Refresh() => controller.Refresh();
    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout) => controller.WaitForStatus(desiredStatus, timeout);
    public void Dispose() => controller.Dispose();
}
