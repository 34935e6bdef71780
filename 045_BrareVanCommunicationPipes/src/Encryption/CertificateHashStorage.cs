/*
 * Thread-safe collection of certificate hashes compared by content. Add stores a hash only when no
 * equal one is present. Contains builds a snapshot through Hashes and compares each entry byte by
 * byte, treating two nulls as equal.
 */
using BrareVan.Communication.Pipes.Common;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BrareVan.Communication.Pipes.Encryption
{
    public class CertificateHashStorage : ICertificateHashStorage
    {
        private readonly ConcurrentBag<byte[]> _hashes = new ConcurrentBag<byte[]>();

        /// <summary>
        /// Builds a fresh set from the bag's current contents on every access, so callers can
        /// change the returned set without touching the storage.
        /// </summary>
        public HashSet<byte[]> Hashes
        {
            get
            {
                var hashes = new HashSet<byte[]>();

                foreach (byte[] hash in _hashes)
                {
                    hashes.Add(hash);
                }

                return hashes;
            }
        }

        public void Add(byte[] certificateHash)
        {
            if (!Contains(certificateHash))
            {
                _hashes.Add(certificateHash);
            }
        }

        public bool Contains(byte[] otherCertHash)
        {
            foreach (byte[]? hash in Hashes)
            {
                if (hash == null && otherCertHash == null)
                {
                    return true;
                }

                if (hash != null && otherCertHash != null && hash.IsEqual(otherCertHash))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
