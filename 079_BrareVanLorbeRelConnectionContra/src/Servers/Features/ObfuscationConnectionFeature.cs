/*
 * Connection feature that reports itself as compatible only with the OpenVPN connection
 * technology.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Servers.Features;

public class ObfuscationConnectionFeature : IConnectionFeature
{
    public IEnumerable<ConnectionTechnology> CompatibleWith => [ConnectionTechnology.OpenVPN];
}
