/*
 * Runs driver-location actions or removes the driver, each under a lock shared across instances.
 */
using System;
using System.ServiceProcess;

namespace BrareVan.CaldeTo.Utils.Interfaces
{
    public interface IInstanceSafeWinDivertInteractor
    {
        void ExecuteAction(Action act, string driverLocation);

        void RemoveWinDivert();
    }
}
