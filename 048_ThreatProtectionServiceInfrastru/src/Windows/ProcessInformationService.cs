/*
 * Checks, through a WMI query on Win32_Process, whether a process with a given name runs under a
 * given account.
 */
using System;
using System.Management;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public class ProcessInformationService : IProcessInformationService
    {
        public bool IsProcessRunningForUser(string processName, string userName, string userDomain)
        {
            // Backslashes are doubled before quotes are escaped, so the added escape characters
            // are not doubled again. For example, o'b.exe becomes o\'b.exe inside the WQL literal,
            // and a null name becomes empty.
            var escapedProcessName = (processName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            ObjectQuery selectQuery = new ObjectQuery("Select * From Win32_Process where Name='" + escapedProcessName + "'");

            foreach (ManagementBaseObject managementObjectBase in new ManagementObjectSearcher(selectQuery).Get())
            {
                var managementObject = (ManagementObject) managementObjectBase;
                var array = new string[2];
                // GetOwner fills the array with the user, then the domain. A missing domain counts
                // as empty, and the first process whose owner and domain both match, ignoring
                // case, returns true.
                managementObject.InvokeMethod("GetOwner", array);
                var owner = array[0];
                var domain = array[1] ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(owner) &&
                    owner.Equals(userName, StringComparison.InvariantCultureIgnoreCase) &&
                    domain.Equals(userDomain, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
