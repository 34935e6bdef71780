using BrareVan.AppHost.Core.Abstract.IO;

namespace BrareVan.AppHost.Core.IO;

internal class DefaultIoWrapper : IIoWrapper
{
    public bool PathExists(string path) => Path.Exists(path);

    public string PathCombine(params string[] paths) => Path.Combine(paths);

    public string? GetFileName(string? path) => Path.GetFileName(path);

    public string? GetFileNameWithoutExtension(string? path) => Path.GetFileNameWithoutExtension(path);

    public string[] GetDirectories(string path, string searchPattern) => Directory.GetDirectories(path, searchPattern);

    public string[] GetFiles(string path, string searchPattern) => Directory.GetFiles(path, searchPattern);

    public void SetWorkingDirectory(string path) => Directory.SetCurrentDirectory(path);

    public void CreateDirectory(string path) => Directory.CreateDirectory(path);
}
