namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

/// <summary>
/// The check of the provider's own endpoint, also run alone for the API status.
/// </summary>
internal interface IMelranexEndpointCheck : IConnectivityCheck
{
}
