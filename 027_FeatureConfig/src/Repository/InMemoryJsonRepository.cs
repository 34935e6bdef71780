/*
 * Keeps JSON in a per-instance dictionary keyed by id, so content lasts as long as the instance.
 * Storing an existing id replaces it.
 */
using FeatureConfig.Abstractions;

namespace FeatureConfig.Repository;

internal class InMemoryJsonRepository : IJsonRepository
{
    private readonly Dictionary<string, U8String?> _jsons = new();

    public U8String? GetJson(string jsonId)
        => _jsons.TryGetValue(jsonId, out var json) ? json : null;

    public void Store(U8String json, string jsonId)
        => _jsons[jsonId] = json;

    public void Delete(string jsonId)
        => _jsons.Remove(jsonId);
}
