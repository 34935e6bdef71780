/*
 * Reads and sets the driver service's file location; StoreNewLocation returns the prior value for
 * a later RestoreLocation.
 */
using System.ServiceProcess;
using BrareVan.CaldeTo.Utils;
using BrareVan.CaldeTo.Utils.Model;

namespace BrareVan.CaldeTo.Utils.Interfaces
{
    public interface IWinDivertLocator
    {
        string ServiceName { get; }

        string StoreNewLocation(string directoryOfWindivertSys);

        void RestoreLocation(string previousLocation);

        ServiceDescriptor GetAsService();

        string GetCurrentInstallDirectory();
    }
}
