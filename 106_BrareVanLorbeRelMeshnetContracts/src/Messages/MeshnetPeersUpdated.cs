/*
 * A message that carries an array of MeshnetDevice peers, with constructors for none, one or many.
 * Every constructor ends in the array overload.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public class MeshnetPeersUpdated
{
    public MeshnetPeersUpdated()
        : this(Array.Empty<MeshnetDevice>())
    {
    }

    public MeshnetPeersUpdated(MeshnetDevice peer)
        : this(new[] { peer })
    {
    }

    public MeshnetPeersUpdated(MeshnetDevice[] peers)
    {
        // A null array is rejected here, so Peers is never null. The parameterless constructor
        // gives an empty array instead.
        Peers = peers ?? throw new ArgumentNullException(nameof(peers));
    }

    public MeshnetDevice[] Peers { get; }
}
