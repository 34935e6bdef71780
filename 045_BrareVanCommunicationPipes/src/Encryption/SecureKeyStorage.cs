/*
 * Decides which foreign processes are trusted and keeps one shared encryption key per trusted
 * process id. TryTrust consults the injected IProcessTrust, records refusals in a back-off bag
 * whose timeout grows per id, and derives the shared key from the local key pair and the peer's
 * public key. WithSharedKey later lends that key to a callback. IsTrusted is true exactly while an
 * id has a key in _keyStorage.
 */
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;
using BrareVan.SecureData;
using System;
using System.Collections.Concurrent;
using System.Security.Principal;

namespace BrareVan.Communication.Pipes.Encryption
{
    public sealed class SecureKeyStorage : IKeyStorage, IDisposable
    {
        private readonly IProcessTrust _trust;
        private readonly SecureKeyPair _localKeyPair = new SecureKeyPair();
        private readonly ConcurrentDictionary<int, SecureValue> _keyStorage = new ConcurrentDictionary<int, SecureValue>();
        /// <summary>
        /// Per-process-id refusal back-off; its timeouts start, grow and cap at the
        /// PipeStreamConfig untrust settings.
        /// </summary>
        private readonly ConcurrentExpiringBag<int> _untrusted = new ConcurrentExpiringBag<int>(new GrowingTimeSpan<int>(PipeStreamConfig.UntrustTimeoutInitial, PipeStreamConfig.UntrustTimeoutIncrement, PipeStreamConfig.UntrustTimeoutMax));

        public SecureKeyStorage(IProcessTrust trust)
        {
            _trust = trust;

            // Derives the own process's key from its own public key, so IsTrusted is true for the
            // own process id from the start.
            _keyStorage.TryAdd(Environment.ProcessId, _localKeyPair.GetSharedKey(_localKeyPair.PublicKey));
        }

        public byte[] GetLocalPublicKey()
        {
            return _localKeyPair.PublicKey;
        }

        /// <summary>
        /// The checks run in a fixed order: an id in back-off fails at once without asking the
        /// trust policy, an id that already has a key succeeds at once, and only then is
        /// IProcessTrust consulted.
        /// </summary>
        public Result<Unit, PipeTrustException> TryTrust(int foreignProcessId, SecurityIdentifier foreignOwnerGroup, byte[] foreignPublicKey)
        {
            if (_untrusted.Contains(foreignProcessId))
            {
                return new PipeTrustException("Already not trusted, still in back off.", "cooldown");
            }

            if (_keyStorage.ContainsKey(foreignProcessId))
            {
                return Unit.Default;
            }

            bool trusted;
            PipeTrustException? thrown = null;
            try
            {
                trusted = _trust.IsTrusted(foreignProcessId, foreignOwnerGroup);
            }
            catch (Exception ex)
            {
                PipeTrace.Log.KeyStorageTrustException(
                    foreignProcessId,
                    ex.GetTypeHash());

                // A PipeTrustException from the policy is passed on unchanged; any other exception
                // is wrapped, with the reason taken from AsNoTrustReason or "trust_exception" as
                // the fallback.
                thrown = ex is PipeTrustException pex
                    ? pex
                    : new PipeTrustException(
                        $"`{_trust.GetType().GetReadableName()}` threw `{ex.GetType().GetReadableName()}`, assuming process id `{foreignProcessId}` as not trusted.",
                        ex.AsNoTrustReason() ?? "trust_exception",
                        ex);

                trusted = false;
            }

            if (trusted == false)
            {
                // Do not bother asking for trust for this pid, for a while.
                _untrusted.TryAdd(foreignProcessId);

                return thrown ?? new PipeTrustException($"{_trust.GetType().GetReadableName()} deemed process id `{foreignProcessId}` as not trusted.", "trusted_not_given");
            }

            // Trust succeeds here without storing a key, so IsTrusted stays false and
            // WithSharedKey throws for this id until a later call supplies a key.
            if (foreignPublicKey == null)
            {
                // new nodes will start sending their public keys when testing encryption
                return Unit.Default;
            }

            if (foreignPublicKey.Length == 0)
            {
                return new PipeTrustException("Not trusted, foreign key invalid.", "key_invalid");
            }

            // A failed TryAdd counts as an error only when no key exists either; if another thread
            // added the key first, the call still succeeds.
            if (!_keyStorage.TryAdd(foreignProcessId, _localKeyPair.GetSharedKey(foreignPublicKey)) && !_keyStorage.ContainsKey(foreignProcessId))
            {
                return new PipeTrustException("Not trusted, unable to add key.", "key_not_added");
            }

            return Unit.Default;
        }

        /// <summary>
        /// The key bytes live only for the callback and are disposed when it returns, so useKey
        /// must not keep the array.
        /// </summary>
        public T WithSharedKey<T>(int foreignProcessId, Func<SecureByteArray, T> useKey)
        {
            if (!_keyStorage.TryGetValue(foreignProcessId, out SecureValue? secureSharedKey))
            {
                throw new PipeMissingKeyException("Key missing for a process. Key only present after process is trusted.");
            }

            using (SecureByteArray secureSharedKeyArray = secureSharedKey.GetSecureByteArray(true))
            {
                return useKey.Invoke(secureSharedKeyArray);
            }
        }

        public bool IsTrusted(int foreignProcessId)
        {
            return _keyStorage.ContainsKey(foreignProcessId);
        }

        public bool IsUntrusted(int foreignProcessId)
        {
            return _untrusted.Contains(foreignProcessId);
        }

        /// <summary>
        /// Disposes the local secret key and every stored shared key, then empties the map.
        /// </summary>
        public void Dispose()
        {
            _localKeyPair.Dispose();

            var sharedSecrets = _keyStorage.Values;
            foreach (var sharedSecret in sharedSecrets)
            {
                sharedSecret.Dispose();
            }

            _keyStorage.Clear();
        }
    }
}
