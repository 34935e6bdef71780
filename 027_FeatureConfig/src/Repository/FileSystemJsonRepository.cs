/*
 * Persists each config's JSON as raw bytes in a file named after its id under a base directory.
 * The directory is created on demand, and a missing file means no cached config.
 */
using FeatureConfig.Abstractions;
using Microsoft.Extensions.Logging;

namespace FeatureConfig.Repository;

internal class FileSystemJsonRepository : IJsonRepository
{
    private readonly string _basePath;
    private readonly ILogger<FileSystemJsonRepository> _logger;

    public FileSystemJsonRepository(string basePath, ILogger<FileSystemJsonRepository> logger)
    {
        _basePath = basePath;
        _logger = logger;
    }

    public U8String? GetJson(string jsonId)
        => GetFilesContent(GetJsonFile(jsonId));

    public void Store(U8String json, string jsonId)
    {
        _logger?.LogInformation("Storing [{json}] to [{_basePath}]", json, _basePath);

        var directory = Path.GetDirectoryName(GetJsonFile(jsonId));
        
        // Creating the directory first lets the initial store succeed when the base path does not
        // yet exist. WriteAllBytes then overwrites any previous copy.
        if(!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
        
        File.WriteAllBytes(GetJsonFile(jsonId), json.Data);
    }

    public void Delete(string jsonId)
    {
        _logger?.LogInformation("Deleting [{jsonId}]", jsonId);

        var file = GetJsonFile(jsonId);
        if (File.Exists(file))
            File.Delete(file);
    }

    private string GetJsonFile(string jsonId) => Path.Combine(_basePath, $"{jsonId}.json");

    private U8String? GetFilesContent(string path)
    {
        _logger?.LogInformation("Reading [{path}]", path);

        // Returns null only for a missing file. An existing empty file yields empty content, which
        // the cache provider treats like a missing one.
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
