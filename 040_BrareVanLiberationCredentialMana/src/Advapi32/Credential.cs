using System;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.CredentialManager.Credential.Advapi32
{
    // By default, "CharSet = CharSet.Unicode" is hardcoded here BUT can be changed from Unicode to Ansi

    // ReSharper disable InconsistentNaming
    // ReSharper disable IdentifierTypo

    class Credential
    {
        // Define the credential structure

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CREDENTIAL
        {
            /// <summary>
            /// Field order and types follow the native CREDENTIALW layout that CredRead and
            /// CredWrite use, so reordering breaks marshalling.
            /// </summary>
            public uint Flags;
            public CredentialType Type;
            public IntPtr TargetName;
            public IntPtr Comment;
            public FILETIME LastWritten;
            /// <summary>
            /// Size in bytes, not characters.
            /// </summary>
            public uint CredentialBlobSize;
            /// <summary>
            /// Read with CredentialBlobSize, so the terminator Save writes lies outside the counted
            /// size.
            /// </summary>
            public IntPtr CredentialBlob;
            public CredentialPersistence Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public IntPtr TargetAlias;
            /// <summary>
            /// IntPtr.Zero when the credential has no user name.
            /// </summary>
            public IntPtr UserName;
        }

        // Enumerations and structs
        public enum CredentialPersistence : uint
        {
            Session = 1 /*a.k.a. CRED_PERSIST_SESSION */,
            LocalMachine = 2,/*a.k.a. CRED_PERSIST_LOCAL_MACHINE */
            /// <summary>
            /// Save always writes with this value.
            /// </summary>
            Enterprise = 3/*a.k.a. CRED_PERSIST_ENTERPRISE */
        }

        public enum CredentialType : uint
        {
            Generic = 1,
            DomainPassword = 2,
            DomainCertificate = 3,
            DomainVisiblePassword = 4,
            GenericCertificate = 5,
            DomainExtended = 6,
            Maximum = 7,           // Maximum supported cred type is same as [OBSOLETE] CRED_TYPE_MAXIMUM
            MaximumEx = Maximum + 1000
        }

        // https://learn.microsoft.com/en-us/windows/win32/api/minwinbase/ns-minwinbase-filetime
        public struct FILETIME
        {
            /// <summary>
            /// Two 32-bit halves keep this struct at 8 bytes, which keeps the offsets of the later
            /// fields correct.
            /// </summary>
            public Int32 LowDateTime;
            public Int32 HighDateTime;
        }
    }
}
