/*
 * Reads a service's status and startup type and a driver's status as strings, plus a true or false
 * check of whether a named service is running.
 */
namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract
{
    public interface IServiceStatusReader
    {
        string GetServiceStatus(string serviceName);

        string GetServiceStartupType(string serviceName);

        string GetDeviceDriverStatus(string driverName);

        bool IsServiceRunning(string serviceName);
    }
}
