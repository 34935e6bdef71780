namespace LorbeRel.Core.Interfaces.Files;

public interface IFileIO
{
    bool Exists(string path);
}
