/*
 * Wraps a native find handle. It treats -1 as invalid and closes valid handles with FindClose,
 * either when the SafeHandle releases it or through Release.
 */
namespace BrareVan.Communication.Pipes.PInvoke
{
    using Microsoft.Win32.SafeHandles;

    internal sealed class SafeFindHandle : SafeHandleMinusOneIsInvalid
    {
        public SafeFindHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            // An invalid handle counts as released successfully.
            if (IsInvalid)
            {
                return true;
            }

            return SafeNativeMethods.FindClose(handle);
        }

        /// <summary>
        /// Calls ReleaseHandle directly, outside SafeHandle's own dispose path.
        /// </summary>
        public void Release()
        {
            ReleaseHandle();
        }
    }
}
