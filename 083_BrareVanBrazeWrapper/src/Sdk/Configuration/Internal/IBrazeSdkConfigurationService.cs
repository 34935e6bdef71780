/*
 * Asynchronously fetches the SDK configuration payload for a given BrazeConfiguration.
 */
using BrareVan.BrazeWrapper.Models.Responses.Data;

namespace BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

internal interface IBrazeSdkConfigurationService
{
    Task<SdkConfigPayload> GetSdkConfiguration(BrazeConfiguration config, CancellationToken ct);
}
