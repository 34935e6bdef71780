/*
 * Adds, checks, deletes and lists WFP filters, and turns an executable path into a WFP application
 * ID. On Windows each call goes to the Fwpm functions through PInvoke; on other systems a matching
 * managed engine method is called instead. A nonzero native status becomes a WfpNativeException,
 * except that not-found is accepted on delete and lookup, and Add returns its status unchecked.
 * Memory handed back by WFP is released with FwpmFreeMemory0 in finally blocks, and listing keeps
 * only filters owned by this program's provider key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BrareVan.Liberation.Network.Firewall;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

internal static unsafe class WfpFilters
{
    internal static void DeleteByKey(SafeHandle engineHandle, Guid filterKey)
    {
        // A missing filter counts as success, so deleting the same key twice does not throw.
        var status = OperatingSystem.IsWindows() ? PInvoke.FwpmFilterDeleteByKey0(engineHandle, filterKey) : StandInWfpEngine.DeleteFilter(engineHandle, filterKey);
        if (status != 0 && status != (uint)HRESULT.FWP_E_FILTER_NOT_FOUND)
        {
            throw new WfpNativeException(nameof(PInvoke.FwpmFilterDeleteByKey0), status);
        }
    }

    internal static bool Exists(SafeHandle engineHandle, Guid filterKey)
    {
        if (!OperatingSystem.IsWindows())
        {
            return StandInWfpEngine.FilterExists(engineHandle, filterKey);
        }

        // The out pointer is freed in the finally on every path; FreeWfpMemory skips null.
        var status = PInvoke.FwpmFilterGetByKey0(engineHandle, filterKey, out FWPM_FILTER0* filter);
        try
        {
            if (status == (uint)HRESULT.FWP_E_FILTER_NOT_FOUND)
            {
                return false;
            }

            if (status != 0)
            {
                throw new WfpNativeException(nameof(PInvoke.FwpmFilterGetByKey0), status);
            }

            return true;
        }
        finally
        {
            FreeWfpMemory(filter);
        }
    }

    internal static WfpFilterEntry[] GetRegisteredFilters(SafeHandle engineHandle)
    {
        if (!OperatingSystem.IsWindows())
        {
            return StandInWfpEngine.GetFilters(engineHandle);
        }

        var engineAddRef = false;
        // Holds a reference on the handle while its raw value is in use, so the handle cannot be
        // released during enumeration; it is released below only if the add-ref took.
        engineHandle.DangerousAddRef(ref engineAddRef);
        try
        {
            var engine = (FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
            var enumHandle = default(FWPM_FILTER_ENUM_HANDLE);
            ThrowIfFailed(PInvoke.FwpmFilterCreateEnumHandle0(engine, null, &enumHandle), nameof(PInvoke.FwpmFilterCreateEnumHandle0));
            try
            {
                FWPM_FILTER0** filters = null;
                uint filterCount = 0;

                // uint.MaxValue asks for all filters in one call.
                var status = PInvoke.FwpmFilterEnum0(engine, enumHandle, uint.MaxValue, &filters, &filterCount);
                if (status != 0)
                {
                    // The enum handle is still destroyed by the outer finally.
                    FreeWfpMemory(filters);
                    throw new WfpNativeException(nameof(PInvoke.FwpmFilterEnum0), status);
                }

                try
                {
                    var providerKey = WfpConstantIdentifiers.ProviderKey;
                    // checked throws OverflowException instead of passing a negative capacity if
                    // the count exceeds int.MaxValue.
                    var registeredFilters = new List<WfpFilterEntry>(checked((int)filterCount));
                    for (uint i = 0; i < filterCount; ++i)
                    {
                        var filter = filters[i];
                        // Filters with no provider or with another provider's key are skipped, so
                        // only this program's filters are returned.
                        if (filter->providerKey == null || *filter->providerKey != providerKey)
                        {
                            continue;
                        }

                        // Each flag is tested by masking, e.g. a filter with only the persistent
                        // flag yields IsBootTime false and IsPersistent true.
                        var flags = (uint)filter->flags;

                        var entry = new WfpFilterEntry
                        {
                            FilterKey = filter->filterKey,
                            IsBootTime = (flags & (uint)FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_BOOTTIME) != 0,
                            IsPersistent = (flags & (uint)FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT) != 0,
                        };

                        registeredFilters.Add(entry);
                    }

                    return registeredFilters.ToArray();
                }
                finally
                {
                    FreeWfpMemory(filters);
                }
            }
            finally
            {
                // An exception thrown here replaces any exception already leaving the try.
                ThrowIfFailed(PInvoke.FwpmFilterDestroyEnumHandle0(engine, enumHandle), nameof(PInvoke.FwpmFilterDestroyEnumHandle0));
            }
        }
        finally
        {
            if (engineAddRef)
            {
                engineHandle.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Adds one filter owned by this provider and returns the engine's status. A null weight leaves
    /// the weight to the engine (FWP_EMPTY).
    /// </summary>
    internal static uint Add(SafeHandle engineHandle, Guid filterKey, string name, string? description, FWPM_FILTER_FLAGS flags,
        FWP_ACTION_TYPE action, Guid layerKey, Guid subLayerKey, byte? weight, WfpFilterCondition[] conditions)
    {
        if (!OperatingSystem.IsWindows())
        {
            return StandInWfpEngine.AddFilter(engineHandle, new StandInWfpFilter(filterKey, name, layerKey, subLayerKey, flags, action, weight, conditions));
        }

        var providerKey = WfpConstantIdentifiers.ProviderKey;
        // The name and description are copied to unmanaged UTF-16 for displayData; a null
        // description becomes an empty string, and both are freed after the add call.
        var nativeName = Marshal.StringToHGlobalUni(name);
        var nativeDescription = Marshal.StringToHGlobalUni(description ?? string.Empty);
        try
        {
            // Disposed at the end of the try, after FwpmFilterAdd0 returns, so the condition
            // pointers stay valid during the call.
            using var conditionBuffer = new WfpFilterConditionBuffer(conditions);
            var filter = new FWPM_FILTER0
            {
                filterKey = filterKey,
                displayData = { name = new PWSTR((char*)nativeName), description = new PWSTR((char*)nativeDescription) },
                flags = flags,
                providerKey = &providerKey,
                layerKey = layerKey,
                subLayerKey = subLayerKey,
                weight = weight is { } value
                    ? new FWP_VALUE0 { type = FWP_DATA_TYPE.FWP_UINT8, Anonymous = { uint8 = value } }
                    : new FWP_VALUE0 { type = FWP_DATA_TYPE.FWP_EMPTY },
                numFilterConditions = conditionBuffer.Count,
                filterCondition = conditionBuffer.Conditions,
                action = { type = action },
            };

            // providerKey points at a local of this method, which outlives the call; the status
            // goes back unchecked for the caller to inspect.
            return PInvoke.FwpmFilterAdd0(engineHandle, in filter, default);
        }
        finally
        {
            Marshal.FreeHGlobal(nativeName);
            Marshal.FreeHGlobal(nativeDescription);
        }
    }

    internal static byte[] GetAppId(string executablePath)
    {
        if (!OperatingSystem.IsWindows())
        {
            ThrowIfFailed(StandInWfpEngine.GetAppId(executablePath, out var standInAppId), nameof(PInvoke.FwpmGetAppIdFromFileName0));
            return standInAppId;
        }

        // The blob belongs to WFP, so it is freed on failure as well as after copying.
        var status = PInvoke.FwpmGetAppIdFromFileName0(executablePath, out FWP_BYTE_BLOB* appId);

        if (status != 0)
        {
            FreeWfpMemory(appId);
            throw new WfpNativeException(nameof(PInvoke.FwpmGetAppIdFromFileName0), status);
        }

        try
        {
            // Copies the bytes into a managed array before the finally frees the native blob.
            var result = new ReadOnlySpan<byte>((byte*)appId->data, checked((int)appId->size));
            return result.ToArray();
        }
        finally
        {
            FreeWfpMemory(appId);
        }
    }

    private static void ThrowIfFailed(uint status, string method)
    {
        if (status != 0)
        {
            throw new WfpNativeException(method, status);
        }
    }

    private static void FreeWfpMemory(void* memory)
    {
        if (memory == null)
        {
            return;
        }

        void* memoryPointer = memory;
        // FwpmFreeMemory0 takes the address of the pointer, hence the local copy.
        PInvoke.FwpmFreeMemory0(&memoryPointer);
    }
}
