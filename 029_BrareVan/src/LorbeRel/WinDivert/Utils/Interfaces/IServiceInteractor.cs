using System;
using System.ServiceProcess;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
    public interface IServiceInteractor
    {
        ServiceDescriptor[] GetMachineDevices();

        /// <summary>
        /// Returns a descriptor with IsEmpty set when nothing matches.
        /// </summary>
        ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate);
        void StopDevice(string name);
    }
}
