/*
 * Value-type record carrying a version, private pipe names, a public key and an optional expiry.
 */
using System;

namespace BrareVan.Communication.Pipes.Factory;

internal record struct PublicResponse(uint Version, string[] PrivatePipeNames, byte[] PublicKey, DateTime? ExpiresAt);
