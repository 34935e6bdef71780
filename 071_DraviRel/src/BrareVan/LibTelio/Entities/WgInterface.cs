/*
 * Abstract interface state whose peers sit in a dictionary keyed by string, and whose FwMark,
 * unlike WgDevice's, cannot be null.
 */
using System.Collections.Generic;

namespace BrareVan.LibTelio.Entities;

public abstract record WgInterface(string PrivateKey,
    ushort? ListenPort,
    uint FwMark,
    Dictionary<string, WgPeer> Peers);
