/*
 * Finds the interactive user's name through WMI. It first reads Win32_ComputerSystem.UserName, and
 * if that gives nothing, it takes the owner of the first explorer.exe process found. The SID comes
 * from translating that name through NTAccount. WMI failures in either lookup are caught and
 * become an empty string, so GetUsername returns empty instead of throwing when both lookups fail.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Principal;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows
{
    [System.Obsolete]
	public class LoggedOnUser : ILoggedOnUser
    {
        private const string ProcessQuery = "Select * from Win32_Process";

        /// <summary>
        /// If both lookups fail, the empty name makes the NTAccount constructor throw
        /// ArgumentException.
        /// </summary>
        public string GetUserSID()
        {
            return new NTAccount(GetUsername())
                .Translate(typeof(SecurityIdentifier))
                .ToString();
        }

        public string GetUsername()
        {
            var username = GetUserNameFromManagementObject();
            if (string.IsNullOrWhiteSpace(username))
            {
                username = CurrentExplorerProcessOwner();
            }

            return username;
        }

        private string CurrentExplorerProcessOwner()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(new SelectQuery(ProcessQuery)))
                {
                    // Stops at the first explorer.exe in the order WMI returns them; with several
                    // users logged on, that order decides whose name is returned.
                    foreach (ManagementObject process in searcher.Get())
                    {
                        if (process["ExecutablePath"] != null
                            && string.Equals(Path.GetFileName(process["ExecutablePath"].ToString()), "explorer.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            object[] argList = new object[2];
                            // GetOwner fills its out parameters in argList: index 0 gets the user
                            // name and index 1 gets the domain, so only the bare name is returned.
                            process.InvokeMethod("GetOwner", argList);
                            return argList[0].ToString();
                        }
                    }

                    return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetUserNameFromManagementObject()
        {
            try
            {
                var userName = string.Empty;
                var scope = new ManagementScope();
                var query = new ObjectQuery("Select * from Win32_ComputerSystem");

                var searcher = new ManagementObjectSearcher(scope, query);
                foreach (ManagementObject item in searcher.Get())
                {
                    // The "as string" cast yields null when the property is missing, so the loop
                    // keeps looking for a non-blank value.
                    userName = item["UserName"] as string;

                    if (!string.IsNullOrWhiteSpace(userName))
                    {
                        break;
                    }
                }

                if (string.IsNullOrWhiteSpace(userName))
                {
                    return string.Empty;
                }

                return userName.Split('\\')[1];
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
