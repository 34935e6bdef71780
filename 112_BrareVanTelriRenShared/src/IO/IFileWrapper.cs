using System.IO;

namespace BrareVan.TelriRen.Shared.IO;

public interface IFileWrapper
{
    bool Exists(string path);

    FileStream Open(string path, FileMode mode, FileAccess access, FileShare share);
}
