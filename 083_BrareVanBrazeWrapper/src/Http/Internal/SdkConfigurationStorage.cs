/*
 * Keeps the current BrazeConfiguration in memory. Reading before any StoreConfiguration call
 * throws BrazeOperationException, and each store replaces the previous value.
 */
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;
using BrareVan.BrazeWrapper.Sdk.Exceptions;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal sealed class SdkConfigurationStorage
{
    private BrazeConfiguration? _config;

    public BrazeConfiguration GetConfiguration()
    {
        return _config ?? throw new BrazeOperationException($"Unable to return configuration, because it has not been initialized yet.");
    }

    public void StoreConfiguration(BrazeConfiguration config)
    {
        _config = config;
    }
}
