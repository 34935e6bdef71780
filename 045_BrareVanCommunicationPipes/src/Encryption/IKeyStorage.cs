/*
 * Trust and key contract keyed by foreign process id. It gives the local public key and reports
 * whether a process is trusted or untrusted. It tries to establish trust from an owner group and
 * an optional public key, and passes the shared key to a callback.
 */
using System;
using BrareVan.Communication.PipeTypes.Trust;
using BrareVan.SecureData;
using System.Security.Cryptography;
using System.Security.Principal;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.Encryption
{
    public interface IKeyStorage
    {
        byte[] GetLocalPublicKey();
        bool IsTrusted(int foreignProcessId);
        bool IsUntrusted(int foreignProcessId);
        Result<Unit, PipeTrustException> TryTrust(int foreignProcessId, SecurityIdentifier foreignOwnerGroup, byte[]? publicKey = null);
        T WithSharedKey<T>(int foreignProcessId, Func<SecureByteArray, T> useKey);
    }
}
