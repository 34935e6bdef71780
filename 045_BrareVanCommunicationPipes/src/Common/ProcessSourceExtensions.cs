/*
 * Windows helpers that turn a process id into its executable path and check that file's
 * Authenticode signature. GetSource opens the process with limited query rights and reads the
 * image path, retrying once with a larger buffer. TryGetProcessTrust runs WinVerifyTrust on the
 * path and maps the HRESULT to ProcessTrustResult. For every outcome except "not signed" it also
 * attaches the signer certificate hash. Failures come back as Result errors, mostly Win32Exception
 * values built from the last Win32 error code.
 */
namespace BrareVan.Communication.Pipes.Common;

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Security.WinTrust;
using Windows.Win32.System.Threading;

internal static class ProcessSourceExtensions
{
    internal static Result<ProcessSource, Exception> GetSource(this int processId)
    {
        return QueryFullProcessImageName(processId)
            .SelectValue(path => (Result<ProcessSource, Exception>)new ProcessSource(processId, path));
    }

    internal static Result<string, Exception> QueryFullProcessImageName(this int processId)
    {
        using SafeFileHandle hProcess = PInvoke.OpenProcess_SafeHandle(
            PROCESS_ACCESS_RIGHTS.PROCESS_QUERY_LIMITED_INFORMATION,
            bInheritHandle: false,
            (uint)processId);

        // An invalid handle means the process could not be opened; the parameterless
        // Win32Exception captures the last Win32 error.
        if (hProcess.IsInvalid)
        {
            return new Win32Exception();
        }

        // https://learn.microsoft.com/en-gb/windows/win32/api/winbase/nf-winbase-queryfullprocessimagenamew
        uint length = 512;
        Span<char> buffer = new char[length];
        // On success the API sets length to the number of characters written, not counting the
        // terminator, so the slice keeps only the path.
        if (PInvoke.QueryFullProcessImageName(hProcess, PROCESS_NAME_FORMAT.PROCESS_NAME_WIN32, buffer, ref length))
        {
            return new string(buffer[..(int)length]);
        }

        var lastError = new Win32Exception();
        const int ERROR_INSUFFICIENT_BUFFER = 122;
        // Only a too-small buffer is worth retrying; any other error is returned as it is.
        if (lastError.NativeErrorCode != ERROR_INSUFFICIENT_BUFFER)
        {
            return lastError;
        }

        // 32 * 1024
        length = 32768;
        buffer = new char[length];
        if (PInvoke.QueryFullProcessImageName(hProcess, PROCESS_NAME_FORMAT.PROCESS_NAME_WIN32, buffer, ref length))
        {
            return new string(buffer[..(int)length]);
        }

        return new Win32Exception();
    }

    internal static Result<ProcessTrust, Exception> TryGetProcessTrust(this ProcessSource proc)
    {
        return TryGetProcessTrust(proc.FileFullPath);
    }

    private static Result<ProcessTrust, Exception> TryGetProcessTrust(this string fileFullPath)
    {
        ProcessTrustResult result = VerifyAuthenticode(fileFullPath);

        // An unsigned file has no certificate, so the hash is left at default (null).
        if (result == ProcessTrustResult.TrustNotSigned)
        {
            return new ProcessTrust(result, default);
        }

        // Expired, revoked or untrusted signatures still yield their certificate hash; if reading
        // the certificate fails, the whole result becomes that error.
        return TryGetCertHash(fileFullPath).SelectValue(h => (Result<ProcessTrust, Exception>)new ProcessTrust(result, h));
    }

    internal static Result<byte[], Exception> TryGetCertHash(this string fileFullPath)
    {
        try
        {
            // CreateFromSignedFile reads the signer certificate from the file's embedded signature
            // and throws when it cannot; the catch turns that into an error result.
            using var cert = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(fileFullPath);
            return cert.GetCertHash();
        }
        catch (Exception ex)
        {
            return ex;
        }
    }

    internal static ProcessTrustResult VerifyAuthenticode(this string path)
    {
        return AsTrustResult((HRESULT)VerifyAuthenticodeInternal(path));
    }

    [MethodImpl(MethodImplOptions.NoInlining)] // https://stackoverflow.com/questions/63943507/why-try-catch-prevents-caller-function-from-inlining
    internal static unsafe int VerifyAuthenticodeInternal(this string path)
    {
        Guid code = PInvoke.WINTRUST_ACTION_GENERIC_VERIFY_V2;

        // Pinning the string keeps pcwszFilePath valid across both WinVerifyTrust calls.
        fixed (char* lpName = path)
        {
            uint length = (uint)sizeof(WINTRUST_FILE_INFO);
            WINTRUST_FILE_INFO FileInfo = new WINTRUST_FILE_INFO
            {
                cbStruct = length,
                pcwszFilePath = lpName,
            };

            length = (uint)sizeof(WINTRUST_DATA);
            // No UI, no revocation checks, and URL retrieval only from cache, so verification does
            // not prompt the user or fetch from the network.
            WINTRUST_DATA trust_Data = new()
            {
                cbStruct = length,
                dwUIChoice = WINTRUST_DATA_UICHOICE.WTD_UI_NONE,
                fdwRevocationChecks = WINTRUST_DATA_REVOCATION_CHECKS.WTD_REVOKE_NONE,
                dwUnionChoice = WINTRUST_DATA_UNION_CHOICE.WTD_CHOICE_FILE,
                dwStateAction = WINTRUST_DATA_STATE_ACTION.WTD_STATEACTION_VERIFY,
                dwProvFlags = WINTRUST_DATA_PROVIDER_FLAGS.WTD_SAFER_FLAG
                    | WINTRUST_DATA_PROVIDER_FLAGS.WTD_CACHE_ONLY_URL_RETRIEVAL,
            };
            trust_Data.Anonymous.pFile = &FileInfo;

            int result = (int)PInvoke.WinVerifyTrust(HWND.Null, ref code, &trust_Data);

            // The CLOSE call releases the state that the VERIFY call allocated; it must come after
            // the first call, and its return value is ignored.
            trust_Data.dwStateAction = WINTRUST_DATA_STATE_ACTION.WTD_STATEACTION_CLOSE;
            PInvoke.WinVerifyTrust(HWND.Null, ref code, &trust_Data);
            return result;
        }
    }

    /// <summary>
    /// Compares against known HRESULTs in turn; a value not listed, including other failure codes,
    /// becomes Unknown.
    /// </summary>
    internal static ProcessTrustResult AsTrustResult(this HRESULT result)
    {
        if (result == HRESULT.S_OK)
        {
            return ProcessTrustResult.Ok;
        }
        else if (result == HRESULT.CERT_E_EXPIRED)
        {
            return ProcessTrustResult.CertExpired;
        }
        else if (result == HRESULT.CERT_E_REVOKED)
        {
            return ProcessTrustResult.CertRevoked;
        }
        else if (result == HRESULT.CERT_E_UNTRUSTEDROOT)
        {
            return ProcessTrustResult.CertUntrustedRoot;
        }
        else if (result == HRESULT.TRUST_E_NOSIGNATURE)
        {
            return ProcessTrustResult.TrustNotSigned;
        }
        else if (result == HRESULT.TRUST_E_BAD_DIGEST)
        {
            return ProcessTrustResult.TrustBadDigest;
        }
        else if (result == HRESULT.TRUST_E_EXPLICIT_DISTRUST)
        {
            return ProcessTrustResult.TrustUserDistrust;
        }

        return ProcessTrustResult.Unknown;
    }
}
