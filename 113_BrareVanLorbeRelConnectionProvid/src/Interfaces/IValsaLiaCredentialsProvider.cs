using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;

internal interface IValsaLiaCredentialsProvider
{
    Credentials GetCredentials();
}
