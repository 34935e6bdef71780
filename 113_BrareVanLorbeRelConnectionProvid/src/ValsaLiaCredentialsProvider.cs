using System;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia;

/// <summary>
/// Supplies the credentials used by the tunnel host.
/// </summary>
internal class ValsaLiaCredentialsProvider : IValsaLiaCredentialsProvider
{
    public Credentials GetCredentials()
    {
        throw new NotImplementedException();
    }
}
