/*
 * Contract storing, reading and deleting UTF-8 JSON blobs by a string identifier.
 */
namespace FeatureConfig.Abstractions;

public interface IJsonRepository
{
    U8String? GetJson(string jsonId);

    void Store(U8String json, string jsonId);

    void Delete(string jsonId);
}
