/*
 * Binds Windows Filtering Platform management functions from fwpuclnt.dll and one IPHLPAPI.dll
 * function, all loaded only from System32, and wraps most of them in overloads that take
 * SafeHandle, in/out references and strings instead of raw pointers. Each handle-taking wrapper
 * checks for null, takes a reference on every SafeHandle, pins any reference arguments with fixed,
 * calls the matching extern and drops the references in finally. Status codes pass back unchanged
 * as uint or WIN32_ERROR, so callers must test for zero themselves. Arrays, filters and blobs
 * returned through pointer outputs belong to the native side until handed to FwpmFreeMemory0.
 * HRESULT_FROM_WIN32 turns a WIN32_ERROR into an HRESULT.
 */
#pragma warning disable

#nullable disable

namespace Windows.Win32
{
    /// <content>
    /// Contains all extern methods, COM conversions, and friendly overloads for PInvoke.cs.
    /// </content>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ApiDesign", "RS0030:Do not use banned APIs", Justification = "This file implements the recommended wrappers.")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal static unsafe partial class PInvoke
    {
        /// <inheritdoc cref="FwpmEngineClose0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmEngineClose0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle);

        /// <inheritdoc cref="FwpmEngineOpen0(Windows.Win32.Foundation.PCWSTR, uint, Windows.Win32.System.Rpc.SEC_WINNT_AUTH_IDENTITY_W*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SESSION0*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmEngineOpen0(
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PCWSTR serverName,
            uint authnService,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.System.Rpc.SEC_WINNT_AUTH_IDENTITY_W* authIdentity,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SESSION0* session,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE* engineHandle);

        /// <inheritdoc cref="FwpmTransactionBegin0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, uint)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmTransactionBegin0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, uint flags);

        /// <inheritdoc cref="FwpmTransactionCommit0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmTransactionCommit0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle);

        /// <inheritdoc cref="FwpmTransactionAbort0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmTransactionAbort0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle);

        /// <inheritdoc cref="FwpmFilterAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR, ulong*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterAdd0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0* filter,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.Security.PSECURITY_DESCRIPTOR sd,
            [global::System.Runtime.InteropServices.Optional] ulong* id);

        /// <inheritdoc cref="FwpmFilterDestroyEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterDestroyEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE enumHandle);

        /// <inheritdoc cref="FwpmFilterCreateEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_TEMPLATE0*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterCreateEnumHandle0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_TEMPLATE0* enumTemplate,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE* enumHandle);

        /// <inheritdoc cref="FwpmFilterEnum0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE, uint, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0***, uint*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterEnum0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE enumHandle,
            uint numEntriesRequested,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0*** entries,
            uint* numEntriesReturned);

        /// <inheritdoc cref="FwpmFilterGetByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0**)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterGetByKey0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            global::System.Guid* key,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0** filter);

        /// <inheritdoc cref="FwpmFilterDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmFilterDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, global::System.Guid* key);

        /// <inheritdoc cref="FwpmProviderAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_PROVIDER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmProviderAdd0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_PROVIDER0* provider,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.Security.PSECURITY_DESCRIPTOR sd);

        /// <inheritdoc cref="FwpmProviderDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmProviderDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, global::System.Guid* key);

        /// <inheritdoc cref="FwpmSubLayerAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmSubLayerAdd0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0* subLayer,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.Security.PSECURITY_DESCRIPTOR sd);

        /// <inheritdoc cref="FwpmSubLayerDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmSubLayerDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, global::System.Guid* key);

        /// <inheritdoc cref="FwpmSubLayerDestroyEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmSubLayerDestroyEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE enumHandle);

        /// <inheritdoc cref="FwpmSubLayerCreateEnumHandle0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_TEMPLATE0*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmSubLayerCreateEnumHandle0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            [global::System.Runtime.InteropServices.Optional] Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_TEMPLATE0* enumTemplate,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE* enumHandle);

        /// <inheritdoc cref="FwpmSubLayerEnum0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE, uint, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0***, uint*)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmSubLayerEnum0(
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE engineHandle,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE enumHandle,
            uint numEntriesRequested,
            Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0*** entries,
            uint* numEntriesReturned);

        /// <inheritdoc cref="FwpmGetAppIdFromFileName0(Windows.Win32.Foundation.PCWSTR, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWP_BYTE_BLOB**)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern uint FwpmGetAppIdFromFileName0(Windows.Win32.Foundation.PCWSTR fileName, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWP_BYTE_BLOB** appId);

        /// <inheritdoc cref="FwpmFreeMemory0(void**)"/>
        [global::System.Runtime.InteropServices.DllImport("fwpuclnt.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern void FwpmFreeMemory0(void** p);

        /// <inheritdoc cref="ConvertInterfaceGuidToLuid(global::System.Guid*, Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH*)"/>
        [global::System.Runtime.InteropServices.DllImport("IPHLPAPI.dll", ExactSpelling = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern Windows.Win32.Foundation.WIN32_ERROR ConvertInterfaceGuidToLuid(
            global::System.Guid* InterfaceGuid,
            Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH* InterfaceLuid);

        /// <inheritdoc cref="FwpmTransactionBegin0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, uint)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmTransactionBegin0(global::System.Runtime.InteropServices.SafeHandle engineHandle, uint flags)
        {
            // DangerousAddRef sets this to true only once the reference count has actually been
            // raised. Starting at false lets the finally block skip DangerousRelease when the
            // method fails earlier, such as on a null handle, so increments and releases stay
            // balanced.
            bool enginehandleAddRef = false;
            // The try starts before DangerousAddRef. Once the flag turns true, every later exit,
            // whether a normal return or an exception, passes through the release in finally.
            try
            {
                // Holds the raw handle value for the extern overload. It is valid only while the
                // reference taken below is held.
                global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                // A null SafeHandle raises ArgumentNullException instead of reaching native code
                // as a zero handle.
                if (engineHandle is not null)
                {
                    // Raising the reference count stops another thread that disposes or finalizes
                    // the SafeHandle from closing the native handle during the call. On an already
                    // closed handle, DangerousAddRef throws ObjectDisposedException and the flag
                    // stays false.
                    engineHandle.DangerousAddRef(ref enginehandleAddRef);
                    // DangerousGetHandle yields the raw IntPtr, and the explicit cast retypes it
                    // as the engine handle struct the extern expects. The value is used only
                    // inside the try, while the reference is held.
                    __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                }
                else
                {
                    // This is thrown before any reference is taken, so the finally block has
                    // nothing to release.
                    throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                }

                // The argument is now an FWPM_ENGINE_HANDLE struct rather than a SafeHandle, so
                // overload resolution binds this call to the extern declaration and there is no
                // recursion. flags passes through untouched, and the uint status is returned
                // unchanged.
                return FwpmTransactionBegin0(__engineHandle_local, flags);
            }
            finally
            {
                // DangerousRelease undoes the single increment. Calling it without a matching
                // AddRef would let the count fall and could close the handle early.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmTransactionCommit0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmTransactionCommit0(global::System.Runtime.InteropServices.SafeHandle engineHandle)
        {
            // Uses the same reference-tracking pattern as FwpmTransactionBegin0, and the flag
            // guards the single DangerousRelease below.
            bool enginehandleAddRef = false;
            try
            {
                global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                // The null check comes before AddRef, so a missing engine handle fails without
                // touching any reference count.
                if (engineHandle is not null)
                {
                    // The finally block acts only on a successful AddRef here. If DangerousAddRef
                    // throws, the flag stays false and no release follows.
                    engineHandle.DangerousAddRef(ref enginehandleAddRef);
                    __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                }

                // Resolves to the extern FwpmTransactionCommit0 that takes the raw handle. Nothing
                // here throws on a failing code, so the returned status is the only sign of
                // whether the commit worked.
                return FwpmTransactionCommit0(__engineHandle_local);
            }
            finally
            {
                // Runs whether the commit returned success, returned an error or threw, and
                // releases the engine handle reference taken above.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmTransactionAbort0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmTransactionAbort0(global::System.Runtime.InteropServices.SafeHandle engineHandle)
        {
            // Mirrors the commit wrapper step for step and differs only in the extern it reaches.
            bool enginehandleAddRef = false;
            try
            {
                global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                // The null check must precede AddRef, because calling DangerousAddRef on a null
                // reference would raise NullReferenceException instead of an ArgumentNullException
                // that names engineHandle.
                if (engineHandle is not null)
                {
                    engineHandle.DangerousAddRef(ref enginehandleAddRef);
                    // The SafeHandle must wrap an engine handle. The cast only retypes the raw
                    // value and checks nothing about what kind of handle it is.
                    __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                }
                else
                {
                    throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                }

                // The extern's uint status is returned as is, with zero meaning success under the
                // Win32 convention.
                return FwpmTransactionAbort0(__engineHandle_local);
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmFilterAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR, ulong*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmFilterAdd0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0 filter, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Security.PSECURITY_DESCRIPTOR sd, out ulong id)
        {
            // Only the engine handle needs reference tracking here. filter and id are plain
            // references, pinned by the fixed statements below.
            bool enginehandleAddRef = false;
            try
            {
                // Both fixed statements pin their targets for the whole block, because the
                // references may point into a heap object the garbage collector could move. &id
                // points at the caller's own variable, so the native call writes the new filter id
                // straight into it.
                fixed (ulong* id2 = &id)
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0* filter2 = &filter)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        // The reference is taken after pinning. If DangerousAddRef throws, the
                        // fixed block ends and finally sees a false flag.
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // The native side reads the filter through filter2, including any data reached
                    // through its pointer fields, and writes the new id through id2. Only the
                    // FWPM_FILTER0 struct itself is pinned, so buffers its fields point at must
                    // stay in place until this call returns.
                    var __result = FwpmFilterAdd0(__engineHandle_local, filter2, sd, id2);
                    // The status is returned unchanged. When it is not zero, id holds whatever the
                    // native side left there and should not be used.
                    return __result;
                }
            }
            finally
            {
                // finally runs after control has left both fixed statements and the try body, so
                // the release comes after the pins are gone.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmFilterAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR, ulong*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static uint FwpmFilterAdd0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0 filter, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Security.PSECURITY_DESCRIPTOR sd)
        {
            // Unlike the overload with out id, this overload has no OverloadResolutionPriority
            // attribute. The other overload requires an id argument, so a call that supplies none
            // can bind only here.
            bool enginehandleAddRef = false;
            try
            {
                // Only the filter struct is pinned, because there is no id variable to write into.
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0* filter2 = &filter)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // A null id pointer tells the native side not to return the new filter's id.
                    // The status comes back exactly as in the other overload.
                    var __result = FwpmFilterAdd0(__engineHandle_local, filter2, sd, null);
                    return __result;
                }
            }
            finally
            {
                // Performs the same flag-guarded release as the other wrappers.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmFilterEnum0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE, uint, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0***, uint*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmFilterEnum0(global::System.Runtime.InteropServices.SafeHandle engineHandle, global::System.Runtime.InteropServices.SafeHandle enumHandle, uint numEntriesRequested, out global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0** entries, out uint numEntriesReturned)
        {
            // Two handles are borrowed here, each with its own flag, so the finally block releases
            // exactly those references that were actually taken.
            bool enginehandleAddRef = false;
            bool enumhandleAddRef = false;
            try
            {
                // Pins the caller's out variables, so the native call can store the entry count
                // and the address of its entry array directly into them.
                fixed (uint* numEntriesReturned2 = &numEntriesReturned)
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0*** entries2 = &entries)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        // The engine handle is referenced before enumHandle is checked. A null
                        // enumHandle therefore throws after one AddRef, and finally still releases
                        // that reference because its flag is already true.
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // The enumeration handle is treated like the engine handle but cast to the
                    // filter enumeration handle type. It comes from FwpmFilterCreateEnumHandle0 on
                    // the same engine session.
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE __enumHandle_local;
                    if (enumHandle is not null)
                    {
                        // If this AddRef throws, for example on a closed enum handle, finally
                        // still releases the engine reference taken just above.
                        enumHandle.DangerousAddRef(ref enumhandleAddRef);
                        __enumHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_ENUM_HANDLE)enumHandle.DangerousGetHandle();
                    }
                    else
                    {
                        // This is thrown while enginehandleAddRef is true and enumhandleAddRef is
                        // still false, which is why finally checks each flag separately.
                        throw new global::System.ArgumentNullException(paramName: nameof(enumHandle));
                    }

                    // On success, entries receives a native-allocated array of pointers to
                    // FWPM_FILTER0 records. Only the first numEntriesReturned are valid,
                    // numEntriesRequested caps that count, and the array stays owned by the native
                    // side until it is given to FwpmFreeMemory0.
                    var __result = FwpmFilterEnum0(__engineHandle_local, __enumHandle_local, numEntriesRequested, entries2, numEntriesReturned2);
                    return __result;
                }
            }
            finally
            {
                // References are released in the order they were taken, engine first. The two
                // counts are independent, so the order has no effect.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
                // Skipped when enumHandle was null or its AddRef never completed.
                if (enumhandleAddRef)
                    enumHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmFilterGetByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0**)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmFilterGetByKey0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::System.Guid key, out global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0* filter)
        {
            // Only the engine handle is borrowed here. key and filter are pinned references.
            bool enginehandleAddRef = false;
            try
            {
                // Pins the caller's filter variable and the key. Because key is an in parameter,
                // &key points at the Guid the caller's reference refers to, and the native side
                // only reads it.
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER0** filter2 = &filter)
                fixed (global::System.Guid* key2 = &key)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // On success, filter receives a pointer to a single native-allocated
                    // FWPM_FILTER0, which the caller frees through FwpmFreeMemory0 after reading
                    // it.
                    var __result = FwpmFilterGetByKey0(__engineHandle_local, key2, filter2);
                    return __result;
                }
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmFilterDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmFilterDeleteByKey0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::System.Guid key)
        {
            // Deletes by key through the same borrow, pin, call and release steps as
            // FwpmFilterGetByKey0, with nothing written back.
            bool enginehandleAddRef = false;
            try
            {
                // Pinning the key is all that is needed, because the native call takes the Guid
                // only by pointer and returns nothing but a status.
                fixed (global::System.Guid* key2 = &key)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // Any failure surfaces only as the returned uint, and no exception is raised
                    // here.
                    var __result = FwpmFilterDeleteByKey0(__engineHandle_local, key2);
                    return __result;
                }
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmProviderAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_PROVIDER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmProviderAdd0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_PROVIDER0 provider, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Security.PSECURITY_DESCRIPTOR sd)
        {
            // Adds a provider record by the same steps as the id-less FwpmFilterAdd0, passing the
            // optional sd through as given.
            bool enginehandleAddRef = false;
            try
            {
                // Pins the caller's FWPM_PROVIDER0 only. Any strings or blobs it points to must
                // stay at fixed addresses until the call returns.
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_PROVIDER0* provider2 = &provider)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // When sd is omitted, the Optional attribute makes C# pass
                    // default(PSECURITY_DESCRIPTOR), and that value is forwarded unchanged.
                    var __result = FwpmProviderAdd0(__engineHandle_local, provider2, sd);
                    return __result;
                }
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmProviderDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmProviderDeleteByKey0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::System.Guid key)
        {
            // Deletes a provider by key, with the same flag-guarded borrow of the engine handle as
            // the other wrappers.
            bool enginehandleAddRef = false;
            try
            {
                fixed (global::System.Guid* key2 = &key)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // Passes the pinned key pointer and returns the status without inspecting it.
                    var __result = FwpmProviderDeleteByKey0(__engineHandle_local, key2);
                    return __result;
                }
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmSubLayerAdd0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0*, Windows.Win32.Security.PSECURITY_DESCRIPTOR)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmSubLayerAdd0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0 subLayer, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Security.PSECURITY_DESCRIPTOR sd)
        {
            // Has the same shape as FwpmProviderAdd0 but for an FWPM_SUBLAYER0, with the caller's
            // struct pinned for the call.
            bool enginehandleAddRef = false;
            try
            {
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0* subLayer2 = &subLayer)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // Resolves to the extern FwpmSubLayerAdd0, because subLayer2 is a pointer and
                    // the handle is the raw struct. sd is forwarded unchanged.
                    var __result = FwpmSubLayerAdd0(__engineHandle_local, subLayer2, sd);
                    return __result;
                }
            }
            finally
            {
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmSubLayerDeleteByKey0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, global::System.Guid*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmSubLayerDeleteByKey0(global::System.Runtime.InteropServices.SafeHandle engineHandle, in global::System.Guid key)
        {
            // Deletes a sublayer by key, using the same steps as FwpmProviderDeleteByKey0.
            bool enginehandleAddRef = false;
            try
            {
                fixed (global::System.Guid* key2 = &key)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    var __result = FwpmSubLayerDeleteByKey0(__engineHandle_local, key2);
                    return __result;
                }
            }
            finally
            {
                // The release happens only after the native call has returned, so the handle
                // cannot be closed while the deletion is in progress.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmSubLayerEnum0(Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE, uint, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0***, uint*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmSubLayerEnum0(global::System.Runtime.InteropServices.SafeHandle engineHandle, global::System.Runtime.InteropServices.SafeHandle enumHandle, uint numEntriesRequested, out global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0** entries, out uint numEntriesReturned)
        {
            // Sublayer counterpart of FwpmFilterEnum0, with two borrowed handles, two flags, and
            // pinned outputs for the entry array and its count.
            bool enginehandleAddRef = false;
            bool enumhandleAddRef = false;
            try
            {
                // Pins numEntriesReturned and entries, so the native call can write straight into
                // the caller's variables.
                fixed (uint* numEntriesReturned2 = &numEntriesReturned)
                fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER0*** entries2 = &entries)
                {
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE __engineHandle_local;
                    if (engineHandle is not null)
                    {
                        engineHandle.DangerousAddRef(ref enginehandleAddRef);
                        __engineHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_ENGINE_HANDLE)engineHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(engineHandle));
                    }

                    // The enum handle comes from FwpmSubLayerCreateEnumHandle0 and is cast to the
                    // sublayer enumeration handle type. This code does not detect a filter
                    // enumeration handle passed here.
                    global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE __enumHandle_local;
                    if (enumHandle is not null)
                    {
                        enumHandle.DangerousAddRef(ref enumhandleAddRef);
                        __enumHandle_local = (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_SUBLAYER_ENUM_HANDLE)enumHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(paramName: nameof(enumHandle));
                    }

                    // entries receives an array of numEntriesReturned pointers to FWPM_SUBLAYER0
                    // records, owned by the native side until passed to FwpmFreeMemory0. The
                    // enumeration handle is closed separately with FwpmSubLayerDestroyEnumHandle0,
                    // which is declared only in its raw-handle form.
                    var __result = FwpmSubLayerEnum0(__engineHandle_local, __enumHandle_local, numEntriesRequested, entries2, numEntriesReturned2);
                    return __result;
                }
            }
            finally
            {
                // Each flag is tested on its own, so a null enumHandle still leads to the engine
                // handle being released.
                if (enginehandleAddRef)
                    engineHandle.DangerousRelease();
                if (enumhandleAddRef)
                    enumHandle.DangerousRelease();
            }
        }

        /// <inheritdoc cref="FwpmGetAppIdFromFileName0(Windows.Win32.Foundation.PCWSTR, Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWP_BYTE_BLOB**)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static uint FwpmGetAppIdFromFileName0(string fileName, out global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWP_BYTE_BLOB* appId)
        {
            // No SafeHandle is involved, so there is no reference counting. The out blob pointer
            // and the string stay pinned only while the nested fixed block runs.
            fixed (global::Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWP_BYTE_BLOB** appId2 = &appId)
            fixed (char* fileName2 = fileName)
            {
                // fixed on a string yields a pointer to its first character, followed by a
                // terminating '\0', so the native side sees a zero-terminated wide string. A null
                // fileName gives a null pointer rather than an ArgumentNullException, and an empty
                // one gives a pointer to just the terminator.
                var __result = FwpmGetAppIdFromFileName0(fileName2, appId2);
                // On success, appId points to a native-allocated FWP_BYTE_BLOB that the caller
                // releases with FwpmFreeMemory0.
                return __result;
            }
        }

        /// <inheritdoc cref="FwpmFreeMemory0(void**)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static void FwpmFreeMemory0(ref void* p)
        {
            // Pins the caller's pointer variable itself and passes its address. The native
            // function receives the void** it expects and can update the caller's variable, not
            // just the memory it points to.
            fixed (void** p2 = &p)
            {
                // Callers must first store a typed result, such as an entries array or appId, in a
                // void* variable, because ref void* accepts no other pointer type.
                FwpmFreeMemory0(p2);
                return;
            }
        }

        /// <inheritdoc cref="ConvertInterfaceGuidToLuid(global::System.Guid*, Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Foundation.WIN32_ERROR ConvertInterfaceGuidToLuid(in global::System.Guid InterfaceGuid, out global::Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH InterfaceLuid)
        {
            // No handle is involved here. Both the input Guid and the output LUID are pinned, so
            // the native call reads one and writes the other in place.
            fixed (global::Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH* InterfaceLuid2 = &InterfaceLuid)
            fixed (global::System.Guid* InterfaceGuid2 = &InterfaceGuid)
            {
                // The result is a WIN32_ERROR rather than the uint used by the WFP calls above, so
                // it can go straight into HRESULT_FROM_WIN32 below when an HRESULT is wanted.
                var __result = ConvertInterfaceGuidToLuid(InterfaceGuid2, InterfaceLuid2);
                return __result;
            }
        }

        /// <inheritdoc cref="Windows.Win32.Foundation.HRESULT.HRESULT_FROM_WIN32(Windows.Win32.Foundation.WIN32_ERROR)"/>
        internal static global::Windows.Win32.Foundation.HRESULT HRESULT_FROM_WIN32(global::Windows.Win32.Foundation.WIN32_ERROR error)
        {
            // (uint)error <= 0 holds only for zero, which maps to HRESULT 0. Any other code keeps
            // its low 16 bits and gains facility 7 in bits 16 and up plus severity bit 31. Error 5
            // gives 0x80070005, which unchecked reinterprets as the int -2147024891. A code above
            // 0xFFFF, such as 0x12345, loses its high bits and gives 0x80072345.
            return new Windows.Win32.Foundation.HRESULT((uint)error <= 0 ? (int)error : unchecked((int)(((uint)error & (uint)0x0000FFFF) | (7 << 16) | (uint)0x80000000U)));
        }
    }
}
