/*
 * Owns a native handle that counts as invalid when zero or -1, and closes it with CloseHandle when
 * the SafeHandle releases it.
 */
namespace BrareVan.Communication.Pipes.PInvoke
{
    using Microsoft.Win32.SafeHandles;
    using System.Runtime.ConstrainedExecution;

    internal sealed class SaferHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SaferHandle()
            : base(true)
        {
        }

        /// <summary>
        /// Declares that this release succeeds without corrupting state, for use inside constrained
        /// execution regions.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        protected override bool ReleaseHandle()
        {
            if (IsInvalid)
            {
                return true;
            }

            return Win32.CloseHandle(handle);
        }
    }
}
