/*
 * Abstraction for listing device driver services, finding one by a predicate, and stopping one by
 * name.
 */
namespace BrareVan.CaldeTo.Utils.Interfaces;

using System.ServiceProcess;
using Model;

public interface IServiceInteractor
{
    ServiceDescriptor[] GetMachineDevices();
    ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate);
    void StopDevice(string name);
}
