/*
 * Runs WMI queries and returns the results either as an array or as one formatted field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace BrareVan.Liberation.OS.Devices;

public static class WmiQuery
{
    /// <summary>
    /// Get query management objects.
    /// </summary>
    public static ManagementObject[] Get(string query)
    {
        // The searcher and the collection are disposed when Get returns, so the results are copied
        // into an array first.
        using var wmiSearcher = new ManagementObjectSearcher(query);
        using var managementObjectCollection = wmiSearcher.Get();

        var managementObjectCount = managementObjectCollection.Count;
        var resultList = new List<ManagementObject>(managementObjectCount);

        foreach (ManagementObject managementObject in managementObjectCollection)
        {
            resultList.Add(managementObject);
        }

        return resultList.ToArray();
    }

    public static string GetValueFromManagement(string componentCategory, string fieldName)
    {
        var instance = Get($@"Select * From {componentCategory}").FirstOrDefault();
        // Returns an empty string when the query finds no instances; a null field value also
        // formats as empty.
        return instance is not null ? $"{instance[fieldName]}" : "";
    }
}
