namespace BrareVan.Infrastructure.Settings.Options;

/// <summary>
/// A configuration store that accepts writes; the value is flattened under the key.
/// </summary>
public interface IWriteableConfigurationProvider
{
    void Set<T>(string key, T value);
}
