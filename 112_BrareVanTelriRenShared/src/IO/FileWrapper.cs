/*
 * Instance wrapper over static File.Exists and File.Open, letting FileReader's existence checks go
 * through IFileWrapper.
 */
using System.IO;

namespace BrareVan.TelriRen.Shared.IO
{
    public class FileWrapper : IFileWrapper
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return File.Open(path, mode, access, share);
        }
    }
}
