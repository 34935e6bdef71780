/*
 * Reports the total and free space, in gigabytes, of the drive that holds the application's base
 * directory, using two separate GetDiskFreeSpaceEx calls. A failure in either call is sent to the
 * crash reporter, and that figure becomes 0 while the other is still returned.
 */
using System;
using System.IO;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.DeviceInformation.Helpers;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers
{
    public class StorageInfoCacher : IStorageInfoCacher
    {
        private readonly ICrashReporter _crashReporter;

        public StorageInfoCacher(ICrashReporter crashReporter)
        {
            _crashReporter = crashReporter;
        }
        
        public StorageInfo PopulateCache()
        {
            return new StorageInfo(GetTotalStorageCapacity(), GetFreeStorageCapacity());
        }

        private int GetTotalStorageCapacity()
        {
            try
            {
                // Path.GetPathRoot turns a base directory such as "D:\Apps\Tool\" into "D:\", so
                // the query covers the whole volume; the first out value, the free bytes available
                // to the caller, is discarded.
                StorageInformationHelper.GetDiskFreeSpaceEx(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory), out _, out var totalNumberOfBytes, out _);
                return BytesConverter.ConvertBytesToGb(totalNumberOfBytes);
            }
            catch (Exception ex)
            {
                _crashReporter.SendException(ex);
                return 0;
            }
        }

        private int GetFreeStorageCapacity()
        {
            try
            {
                // Uses the fourth out value, the volume's total free bytes, which can exceed the
                // quota-limited figure returned in the first out value.
                StorageInformationHelper.GetDiskFreeSpaceEx(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory), out _, out _, out var totalNumberOfFreeBytes);
                return BytesConverter.ConvertBytesToGb(totalNumberOfFreeBytes);
            }
            catch (Exception ex)
            {
                _crashReporter.SendException(ex);
                return 0;
            }
        }
    }
}
