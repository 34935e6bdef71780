using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.CredentialManager.Credential.Advapi32
{
    // By default, "CharSet = CharSet.Unicode" is hardcoded here BUT can be changed from Unicode to Ansi

    // ReSharper disable InconsistentNaming

    class Native
    {
        // CredRead
        // https://stackoverflow.com/questions/1032355/is-it-possible-to-read-and-write-to-windows-credential-manager
        // https://learn.microsoft.com/en-us/windows/win32/api/wincred/nf-wincred-credreadw

        /*
        BOOL CredRead(
          [in]  LPCWSTR      TargetName,
          [in]  DWORD        Type,
          [in]  DWORD        Flags,
          [out] PCREDENTIALA *Credential
        );
        */

        /// <summary>
        /// CredRead - reads a credential from the user's credential set
        /// </summary>
        /// <param name="target"> - target pass</param>
        /// <param name="type">- Type of credential (CredentialType)</param>
        /// <param name="reservedFlag">- Reserved; must be zero (0).</param>
        /// <param name="credentialPtr">- Receives a pointer to a CREDENTIAL structure that represents the credential with the specified target name.</param>
        /// <returns></returns>
        [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CredRead(string target, Credential.CredentialType type, int reservedFlag, out SafeCredHandler credentialPtr);

        // CredWrite
        // https://learn.microsoft.com/en-us/windows/win32/api/wincred/nf-wincred-credwritew

        /*
        BOOL CredWrite(
          [in] PCREDENTIALA Credential,
          [in] DWORD        Flags
        );
        */

        /// <summary>
        /// CredWrite - creates a new credential or modifies an existing credential in the user's credential set
        /// </summary>
        /// <param name="userCredential">- A pointer to a CREDENTIAL structure that contains the credential to be written.</param>
        /// <param name="flags">- Flags that control the function's operation.!!! Reserved; must be zero (0).</param>
        /// <returns>-  true if the function succeeds, false if it fails</returns>
        [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CredWrite([In] ref Credential.CREDENTIAL userCredential, [In] uint flags);

        // https://learn.microsoft.com/en-us/windows/win32/api/wincred/nf-wincred-credfree
        /*
        BOOL CredFree(
          [in] __drv_freesMem(Mem) PVOID Cred
        );
        */

        /// <summary>
        /// CredFree - frees a buffer returned by any of the credential management functions.
        /// </summary>
        /// <param name="cred">- A pointer to the buffer to be freed.</param>
        /// <returns>-   If the function succeeds, the function returns TRUE.
        /// If the function fails, the return value is FALSE. </returns>
        [DllImport("Advapi32.dll", EntryPoint = "CredFree", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CredFree([In] IntPtr cred);

        // https://learn.microsoft.com/en-us/windows/win32/api/wincred/nf-wincred-creddeletew
        /*
        BOOL CredDelete(
          [in] LPCWSTR Target,
          [in] DWORD   Type,
          [in] DWORD   Flags
        );
        */

        /// <summary>
        /// CredDelete - deletes a credential from the user's credential set.
        /// </summary>
        /// <param name="target"> - target pass</param>
        /// <param name="type">- Type of credential (CredentialType)</param>
        /// <param name="reservedFlag">- Reserved; must be zero (0).</param>
        /// <returns>- TRUE if the function succeeds, FALSE if it fails.</returns>
        [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CredDelete(string target, Credential.CredentialType type, int reservedFlag);

        // RtlZeroMemory
        // https://stackoverflow.com/a/29995041
        // https://learn.microsoft.com/en-us/windows/win32/memory/zeroing-memory
        // https://stackoverflow.com/questions/3976363/output-of-rtlzeromemory

        /*
        VOID RtlZeroMemory(
          _Out_ VOID UNALIGNED *Destination,
          _In_  SIZE_T         Length
        );
        */

        /// <summary>
        /// Fills a block of memory with zeros.
        /// </summary>
        /// <param name="dest">- pointer to memory to zero</param>
        /// <param name="size">- amount of memory to zero</param>
        [DllImport("Kernel32.dll", EntryPoint = "RtlZeroMemory")]
        public static extern void SecureZeroMemory(IntPtr dest, IntPtr size);
    }
}
