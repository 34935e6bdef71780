/*
 * Reads BIOS properties through a WMI query on Win32_BIOS, and CurrentLanguage reruns that query
 * on every access.
 */
using System;
using System.Management;

namespace BrareVan.LorbeRel.Audit.Os;

internal class BIOSInfo : IBIOSInfo
{
    public string CurrentLanguage => GetBiosString("CurrentLanguage");

    /// <summary>
    /// Returns the named field of the first ManagementObject found. No results, or any exception
    /// such as a missing or null property, yields an empty string.
    /// </summary>
    private static string GetBiosString(string field)
    {
        try
        {
            foreach (var entity in _searcher.Get())
            {
                if (entity is ManagementObject managementObject)
                {
                    return managementObject[field].ToString();
                }
            }

            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static readonly ManagementObjectSearcher _searcher = new(@"root\CIMV2", @"SELECT * FROM Win32_BIOS");
}
