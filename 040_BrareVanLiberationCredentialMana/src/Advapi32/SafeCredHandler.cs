/*
 * Owns the buffer CredRead returns. GetCredential copies the CREDENTIAL struct out of it, but that
 * struct's pointer fields still point into the buffer, so they are only readable until disposal
 * frees it once through CredFree.
 */
using Microsoft.Win32.SafeHandles;

namespace BrareVan.Liberation.CredentialManager.Credential.Advapi32
{
    class SafeCredHandler : SafeHandleZeroOrMinusOneIsInvalid
    {

        public SafeCredHandler() : base(true)
        { }

        public Credential.CREDENTIAL GetCredential()
        {
            return (Credential.CREDENTIAL)System.Runtime.InteropServices.Marshal.PtrToStructure(handle, typeof(Credential.CREDENTIAL));
        }

        /// <summary>
        /// An invalid handle reports failure and frees nothing.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            if (IsInvalid)
            {
                return false;
            }

            Native.CredFree(handle);
            return true;
        }
    }
}
