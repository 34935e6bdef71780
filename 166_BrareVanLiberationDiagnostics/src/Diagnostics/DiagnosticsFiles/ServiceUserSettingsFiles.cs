/*
 * Supplies only the .json files in the service user settings folder given at construction. The
 * async method finishes synchronously with the result from DirectoryEnumerator.GetFiles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles
{
    public class ServiceUserSettingsFiles : IDiagnosticsFiles
    {
        private string _serviceRecordsFolder;

        public ServiceUserSettingsFiles(string serviceUserSettingsFolder)
        {
            _serviceRecordsFolder = serviceUserSettingsFolder;
        }

        public async Task<IEnumerable<string>> Files()
        {
            return DirectoryEnumerator.GetFiles(_serviceRecordsFolder, "*.json");
        }
    }
}
