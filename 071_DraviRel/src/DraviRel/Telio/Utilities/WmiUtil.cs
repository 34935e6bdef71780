/*
 * Queries all WMI instances of a class and hands them out as wrappers. GetObjects runs SELECT *
 * and copies each result into a wrapper. GetObjectsMapped applies a mapper in parallel while
 * keeping the query order. GetObjectIndexed pairs each object with a uint property and sorts by
 * that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Utilities
{
    public static class WmiUtil
    {
        internal static WmiObjWrapper[] GetObjects(string instanceType)
        {
            using var managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM " + instanceType);
            using var managementObjectCollection = managementObjectSearcher.Get();

            var result = new List<WmiObjWrapper>();
            foreach (ManagementObject mo in managementObjectCollection)
            {
                result.Add(new WmiObjWrapper(mo));

            }

            return result.ToArray();
        }

        public static TMappedValue[] GetObjectsMapped<TMappedValue>(string instanceType, Func<WmiObjWrapper, TMappedValue> mapper)
        {
            // We want to fetch devices using multiple threads so the events unblock the caller.
            return GetObjects(instanceType).AsParallel().AsOrdered().Select(v => mapper(v)).ToArray();
        }

        public static (uint, WmiObjWrapper)[] GetObjectIndexed(string instanceType, string propertyName)
        {
            // OrderBy is stable, so objects that share a key keep their query order; this includes
            // objects that all read 0 because the property is missing.
            return GetObjectsMapped(instanceType, netObj => (netObj.Uint32Key(propertyName), netObj)).OrderBy(v => v.Item1).ToArray();
        }
    }
}
