using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;

namespace FeatureConfig.Providers;

public partial class FeatureConfigCacheProvider
{
    private TimestampedHash? LogInvalidHashAndReturnNull(TimestampedHash hash)
    {
        _logger.LogWarning("Skipped update check for config '{JsonId}' because the hash '{Hash}' is invalid", _jsonId, hash.ToString());
        _lifetimeEventsReporter?.HashContentInvalid(_jsonId, hash.Hash.Length, hash.LastModifiedUtc is not null);
        return null;
    }
}
