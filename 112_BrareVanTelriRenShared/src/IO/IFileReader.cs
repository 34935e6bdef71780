using System.Collections.Generic;

namespace BrareVan.TelriRen.Shared.IO;

public interface IFileReader
{
    bool CanAccessDirectoryContents(string path);

    IEnumerable<string> GetDirectoryFileContentsRecursively(string path, string fileName);
}
