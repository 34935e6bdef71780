// Hand-written in place of the Microsoft.Windows.CsWin32 output (generator not served): the engine-handle
// SafeHandle and the FwpmEngineOpen0 overload this folder calls.
#pragma warning disable

namespace Windows.Win32
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

    /// <summary>An engine handle from FwpmEngineOpen0, closed with FwpmEngineClose0.</summary>
    internal class FwpmEngineClose0SafeHandle : SafeHandle
    {
        public FwpmEngineClose0SafeHandle() : base(IntPtr.Zero, true) { }

        public FwpmEngineClose0SafeHandle(IntPtr preexistingHandle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle) => SetHandle(preexistingHandle);

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => BrareVan.Liberation.Network.Native.WfpEngineSession.Close(handle);
    }

    internal static unsafe partial class PInvoke
    {
        internal static uint FwpmEngineOpen0(uint authnService, Windows.Win32.System.Rpc.SEC_WINNT_AUTH_IDENTITY_W? authIdentity, in FWPM_SESSION0 session, out FwpmEngineClose0SafeHandle engineHandle)
        {
            FWPM_ENGINE_HANDLE handle;
            var identity = authIdentity.GetValueOrDefault();
            fixed (FWPM_SESSION0* sessionLocal = &session)
            {
                var result = FwpmEngineOpen0(default, authnService, authIdentity.HasValue ? &identity : null, sessionLocal, &handle);
                engineHandle = new FwpmEngineClose0SafeHandle((IntPtr)handle.Value);
                return result;
            }
        }
    }
}
