using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;

namespace FeatureConfig.Providers;

/// <summary>
/// A custom <see cref="IJsonProvider"/> implementation that checks the <see cref="IJsonRepository"/> first
/// before delegating to the wrapped <see cref="IJsonProvider"/>.
/// This allows locally stored JSONs to take precedence over the JSONs of the wrapped provider.
/// </summary>
internal class LocallyChangeableJsonProvider : IJsonProvider
{
    private readonly IJsonProvider handler;
    private readonly IJsonRepository repository;

    public LocallyChangeableJsonProvider(IJsonProvider handler, IJsonRepository repository)
    {
        this.handler = handler;
        this.repository = repository;
    }

    public async Task<U8String?> GetJson(string jsonName, CancellationToken ct)
    {
        // The repository is consulted synchronously and without the cancellation token.
        var localJson = repository.GetJson(jsonName);
        if (localJson is not null)
        {
            return localJson;
        }

        return await handler.GetJson(jsonName, ct).ConfigureAwait(false);
    }

    public async Task<TimestampedHash?> GetHash(string jsonName, CancellationToken ct)
    {
        // A null result from the repository means no local copy exists, and only then does the
        // wrapped provider supply the hash.
        var localJson = repository.GetJson(jsonName);
        if (localJson is null)
        {
            return await handler.GetHash(jsonName, ct).ConfigureAwait(false);
        }

        // The hash is computed from the local copy so that it always describes the JSON that
        // GetJson would return for the same name, rather than the wrapped provider's copy.
        return new TimestampedHash(HashHelper.GetSha1(localJson.Value), DateTimeOffset.UtcNow);
    }
}
