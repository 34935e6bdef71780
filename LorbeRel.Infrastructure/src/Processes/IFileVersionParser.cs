namespace LorbeRel.Infrastructure.Processes;

public interface IFileVersionParser
{
    Version? GetFileVersion(string filePath);
}
