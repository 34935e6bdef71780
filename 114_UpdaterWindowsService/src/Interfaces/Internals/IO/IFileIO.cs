using System.Collections.Generic;

namespace UpdaterWindowsService.Interfaces.Internals.IO
{
    public interface IFileIO
    {
        IEnumerable<string> GetOldSetupFiles(string path);

        void Delete(string file);
    }
}
