using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes.Common;

/// <summary>
/// A process id with the full path of its executable.
/// </summary>
internal record ProcessSource(int Id, string FileFullPath)
{
    internal ProcessLogInfo ToLogInfo() => new(Id, Path.GetFileName(FileFullPath));
}
