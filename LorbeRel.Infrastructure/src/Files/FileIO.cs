using LorbeRel.Core.Interfaces.Files;

namespace LorbeRel.Infrastructure.Files;

public class FileIO : IFileIO
{
    public bool Exists(string path) => File.Exists(path);
}
