/*
 * Stores certificate hashes as byte arrays, with a membership check and an add operation.
 */
using System.Collections.Generic;

namespace BrareVan.Communication.Pipes.Encryption
{
    public interface ICertificateHashStorage
    {
        HashSet<byte[]> Hashes { get; }
        bool Contains(byte[] certificateHash);
        void Add(byte[] certificateHash);
    }
}
