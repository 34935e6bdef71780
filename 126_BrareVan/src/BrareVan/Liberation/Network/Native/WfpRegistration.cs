/*
 * Registers and removes this program's WFP provider and its sublayers, and lists the sublayers
 * that provider owns. The provider and the sublayers are added with the persistent flag.
 * ThrowUnless treats already-exists on add and not-found on delete as success, so repeating a
 * registration or removal does not throw. On Windows each call uses the Fwpm functions through
 * PInvoke; elsewhere a matching managed engine method is called. Sublayers carry the provider key,
 * which is how the listing method finds them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BrareVan.Liberation.Network.Firewall;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

internal static unsafe class WfpRegistration
{
    /// <summary>
    /// The largest ushort and the highest sublayer weight WFP accepts; among sublayers, a higher
    /// weight is evaluated earlier.
    /// </summary>
    private const ushort MaximumSublayerWeight = 65535;

    internal static void RegisterPersistentProvider(SafeHandle engineHandle)
    {
        // Copied to unmanaged UTF-16 for displayData and freed after the add call returns.
        var providerName = Marshal.StringToHGlobalUni("LorbeRel");
        try
        {
            var provider = new FWPM_PROVIDER0
            {
                providerKey = WfpConstantIdentifiers.ProviderKey,
                displayData =
                {
                    name = new PWSTR((char*)providerName),
                },
                flags = (uint)FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT,
            };
            // FWP_E_ALREADY_EXISTS is accepted, so registering an existing provider is not an
            // error.
            ThrowUnless(OperatingSystem.IsWindows() ? PInvoke.FwpmProviderAdd0(engineHandle, in provider, default) : StandInWfpEngine.AddProvider(engineHandle, provider.providerKey), (uint)HRESULT.FWP_E_ALREADY_EXISTS, nameof(PInvoke.FwpmProviderAdd0));
        }
        finally
        {
            Marshal.FreeHGlobal(providerName);
        }
    }

    internal static void UnregisterProvider(SafeHandle engineHandle)
    {
        var providerKey = WfpConstantIdentifiers.ProviderKey;
        // FWP_E_PROVIDER_NOT_FOUND is accepted, so removing an absent provider is not an error.
        ThrowUnless(OperatingSystem.IsWindows() ? PInvoke.FwpmProviderDeleteByKey0(engineHandle, providerKey) : StandInWfpEngine.DeleteProvider(engineHandle, providerKey), (uint)HRESULT.FWP_E_PROVIDER_NOT_FOUND, nameof(PInvoke.FwpmProviderDeleteByKey0));
    }

    internal static void RegisterPersistentSubLayer(SafeHandle engineHandle, Guid subLayerKey)
    {
        // The display name is the key's default GUID string: 32 hex digits in five hyphenated
        // groups.
        var subLayerName = Marshal.StringToHGlobalUni(subLayerKey.ToString());
        // A local copy whose address goes into providerKey; it stays valid through the add call
        // below.
        var providerKey = WfpConstantIdentifiers.ProviderKey;
        try
        {
            var sublayer = new FWPM_SUBLAYER0
            {
                subLayerKey = subLayerKey,
                displayData =
                {
                    name = new PWSTR((char*)subLayerName),
                },
                flags = (uint)FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT,
                providerKey = &providerKey,
                weight = MaximumSublayerWeight,
            };
            // An existing sublayer with this key is accepted as success.
            ThrowUnless(OperatingSystem.IsWindows() ? PInvoke.FwpmSubLayerAdd0(engineHandle, in sublayer, default) : StandInWfpEngine.AddSubLayer(engineHandle, subLayerKey), (uint)HRESULT.FWP_E_ALREADY_EXISTS, nameof(PInvoke.FwpmSubLayerAdd0));
        }
        finally
        {
            Marshal.FreeHGlobal(subLayerName);
        }
    }

    internal static Guid[] GetRegisteredSubLayerKeys(SafeHandle engineHandle)
    {
        if (!OperatingSystem.IsWindows())
        {
            return StandInWfpEngine.GetSubLayers(engineHandle);
        }

        var engineAddRef = false;
        // Keeps the handle referenced while its raw value is used; it is released in the outer
        // finally only if the add-ref took.
        engineHandle.DangerousAddRef(ref engineAddRef);
        try
        {
            var engine = (FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
            var enumHandle = default(FWPM_SUBLAYER_ENUM_HANDLE);
            ThrowIfFailed(PInvoke.FwpmSubLayerCreateEnumHandle0(engine, null, &enumHandle), nameof(PInvoke.FwpmSubLayerCreateEnumHandle0));
            try
            {
                FWPM_SUBLAYER0** subLayers = null;
                uint subLayerCount = 0;

                // uint.MaxValue requests every sublayer in one call; on failure the array is freed
                // before throwing.
                var status = PInvoke.FwpmSubLayerEnum0(engine, enumHandle, uint.MaxValue, &subLayers, &subLayerCount);
                if (status != 0)
                {
                    FreeWfpMemory(subLayers);
                    throw new WfpNativeException(nameof(PInvoke.FwpmSubLayerEnum0), status);
                }

                try
                {
                    var providerKey = WfpConstantIdentifiers.ProviderKey;
                    // checked throws OverflowException if the count exceeds int.MaxValue.
                    var subLayerKeys = new List<Guid>(checked((int)subLayerCount));
                    for (uint i = 0; i < subLayerCount; ++i)
                    {
                        var subLayer = subLayers[i];
                        // Only sublayers carrying this program's provider key are returned; those
                        // with no provider are skipped.
                        if (subLayer->providerKey != null && *subLayer->providerKey == providerKey)
                        {
                            subLayerKeys.Add(subLayer->subLayerKey);
                        }
                    }

                    return subLayerKeys.ToArray();
                }
                finally
                {
                    FreeWfpMemory(subLayers);
                }
            }
            finally
            {
                // An exception thrown here replaces any exception already leaving the try.
                ThrowIfFailed(PInvoke.FwpmSubLayerDestroyEnumHandle0(engine, enumHandle), nameof(PInvoke.FwpmSubLayerDestroyEnumHandle0));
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

    internal static void UnregisterSubLayer(SafeHandle engineHandle, Guid subLayerKey)
    {
        // FWP_E_SUBLAYER_NOT_FOUND is accepted, so removing an absent sublayer does not throw.
        ThrowUnless(OperatingSystem.IsWindows() ? PInvoke.FwpmSubLayerDeleteByKey0(engineHandle, subLayerKey) : StandInWfpEngine.DeleteSubLayer(engineHandle, subLayerKey), (uint)HRESULT.FWP_E_SUBLAYER_NOT_FOUND, nameof(PInvoke.FwpmSubLayerDeleteByKey0));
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

    /// <summary>
    /// Passes when status is 0 or equals acceptedStatus; e.g. FWP_E_ALREADY_EXISTS passes when it
    /// is the accepted code, and any other nonzero code throws.
    /// </summary>
    private static void ThrowUnless(uint status, uint acceptedStatus, string method)
    {
        if (status != 0 && status != acceptedStatus)
        {
            throw new WfpNativeException(method, status);
        }
    }

    private static void ThrowIfFailed(uint status, string method)
    {
        if (status != 0)
        {
            throw new WfpNativeException(method, status);
        }
    }
}
