/*
 * Stores, reads and deletes generic credentials by target name in the Windows credential store
 * through the Advapi32 wrappers, and hands every call to InMemoryCredentialManager.Instance when
 * not running on Windows. Strings cross the boundary as UTF-16, so blob sizes are counted in
 * bytes, two per char. Native memory is released in finally blocks: Save frees the strings it
 * allocated, zeroing the secret first, and Get zeroes the returned blob before the handle frees
 * the buffer. Failures come back as null or as a CredentialOperationResult carrying the Win32
 * error code, with error 1168 treated as not found.
 */
using System;
using System.Runtime.InteropServices;

using BrareVan.Liberation.CredentialManager.Credential.Advapi32;

using static BrareVan.Liberation.CredentialManager.Credential.Advapi32.Credential;

using Microsoft.Extensions.Logging;

namespace BrareVan.Liberation.CredentialManager.Credential
{
    /*
    Reference:
    https://stackoverflow.com/questions/31622473/import-user-library-dll-into-c-sharp
    */
    public class CredentialManager : ICredentialManager
    {
        private readonly ILogger _log;

        public CredentialManager(ILogger<CredentialManager> log)
        {
            _log = log;
        }

        public Credential? Get(string name)
        {
            if (!OperatingSystem.IsWindows()) return InMemoryCredentialManager.Instance.Get(name);

            SafeCredHandler? nativeCredential = null;
            // Declared outside try so finally can read its blob pointer; when CredRead fails,
            // finally sees the default zero pointer and zero size.
            CREDENTIAL netCredential = new CREDENTIAL();

            try
            {
                if (!Native.CredRead(name, CredentialType.Generic, 0, out nativeCredential))
                {
                    int retCode = Marshal.GetLastWin32Error();
                    if (retCode == 1168)
                    {
                        // credential with provided name just does not exist in the store - (System.Security.SecurityException)"Element not found."
                        return null;
                    }

                    _log.LogError("Could not retrieve credential, err: {err}", retCode);
                    return null;
                }
                else
                {

                    // The copied struct's pointers still point into the handle's buffer, so both
                    // strings are read here, before finally disposes it.
                    netCredential = nativeCredential.GetCredential();
                    string secretStr = null;

                    if (netCredential.CredentialBlob != IntPtr.Zero)
                    {
                        // CredentialBlobSize is in bytes, and halving it gives UTF-16 chars: 10
                        // bytes gives 5 chars, and an odd 7 gives 3.
                        secretStr = Marshal.PtrToStringUni(netCredential.CredentialBlob, (int)(netCredential.CredentialBlobSize / 2));
                    }

                    var username = Marshal.PtrToStringUni(netCredential.UserName);

                    return new Credential
                    {
                        UserName = username,
                        Secret = secretStr,
                    };
                }
            }
            finally
            {
                // Wipes the secret in the native buffer while it is still owned, before Dispose
                // hands it to CredFree.
                Native.SecureZeroMemory(netCredential.CredentialBlob, new IntPtr(netCredential.CredentialBlobSize));

                nativeCredential?.Dispose();
            }
        }

        public CredentialOperationResult Save(string name, string userName, string credential)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }

            if (!OperatingSystem.IsWindows()) return InMemoryCredentialManager.Instance.Save(name, userName, credential);

            // Each string is copied to CoTaskMem, and a blank user name stays IntPtr.Zero. The
            // size is in bytes, so "abc" gives 6.
            CREDENTIAL winCredential = new CREDENTIAL
            {
                // if username is null -Convert error: GetStringFromSecret arg is null....
                UserName = string.IsNullOrWhiteSpace(userName) ? System.IntPtr.Zero : Marshal.StringToCoTaskMemUni(userName),
                CredentialBlob = Marshal.StringToCoTaskMemUni(credential),
                CredentialBlobSize = (uint)(credential.Length * 2),
                TargetName = Marshal.StringToCoTaskMemUni(name),
                Persist = CredentialPersistence.Enterprise,
                Type = CredentialType.Generic,
            };

            bool credCreateResult;
            int error;
            try
            {
                credCreateResult = Native.CredWrite(ref winCredential, 0);
                // Captured right after CredWrite, before the frees in finally run.
                error = Marshal.GetLastWin32Error();
            }
            finally
            {
                // The secret buffer is zeroed before it is freed; FreeCoTaskMem ignores
                // IntPtr.Zero, so a missing user name needs no check.
                Marshal.ZeroFreeCoTaskMemUnicode(winCredential.CredentialBlob);
                Marshal.FreeCoTaskMem(winCredential.UserName);
                Marshal.FreeCoTaskMem(winCredential.TargetName);
            }

            if (true == credCreateResult)
            {
                // ExitCode carries the last-error value even when the write succeeded.
                return new CredentialOperationResult(CredentialOperationResultType.Success, error);
            }

            _log.LogError("Could not persist credential, err: {err}", error);
            return new CredentialOperationResult(CredentialOperationResultType.Error, error);
        }

        public CredentialOperationResult Delete(string name)
        {
            if (!OperatingSystem.IsWindows()) return InMemoryCredentialManager.Instance.Delete(name);

            bool result = Native.CredDelete(name, CredentialType.Generic, 0);
            int error = Marshal.GetLastWin32Error();

            if (result)
            {
                return new CredentialOperationResult(CredentialOperationResultType.Success, error);
            }

            // Error 1168, not found, is downgraded to an information log and a NotFound result.
            if (error != 1168)
            {
                _log.LogError("Failed to delete {name} credential. Error code: {error}", name, error);
                return new CredentialOperationResult(CredentialOperationResultType.Error, error);
            }

            _log.LogInformation("Failed to delete {name} credential. Could not find credential to delete.", name);
            return new CredentialOperationResult(CredentialOperationResultType.NotFound, error);
        }
    }
}
