/*
 * Reads physical memory figures through the GlobalMemoryStatusEx helper and returns them in
 * megabytes as a MemoryInfo. Any failure is sent to the crash reporter, and both figures become 0.
 */
using System;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.DeviceInformation.Helpers;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers
{
    public class MemoryInfoCacher : IMemoryInfoCacher
    {
        private readonly ICrashReporter _crashReporter;

        public MemoryInfoCacher(ICrashReporter crashReporter)
        {
            _crashReporter = crashReporter;
        }
        
        public MemoryInfo PopulateCache()
        {
            GetMemory(out var totalMemory, out var availableMemory);
            return new MemoryInfo(totalMemory, availableMemory);
        }

        private void GetMemory(out int totalMemory, out int availableMemory)
        {
            try
            {
                var memoryStatusEx = new MemoryInformationHelper.MEMORYSTATUSEX();
                MemoryInformationHelper.GlobalMemoryStatusEx(memoryStatusEx);
                // Conversion to megabytes goes through BytesConverter, so rounding follows that
                // helper.
                totalMemory = BytesConverter.ConvertBytesToMb(memoryStatusEx.ullTotalPhys);
                availableMemory = BytesConverter.ConvertBytesToMb(memoryStatusEx.ullAvailPhys);
            }
            catch (Exception ex)
            {
                // SendException is not awaited, so the zeros are returned without waiting for the
                // report to be sent.
                _crashReporter.SendException(ex);
                totalMemory = 0;
                availableMemory = 0;
            }
        }
    }
}
