/*
 * Supplies every file in the service records folder given at construction, with no filter. The
 * async method finishes synchronously with the result from DirectoryEnumerator.GetFiles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles
{
     public class RecordFiles : IDiagnosticsFiles
        {
            private string _serviceRecordsFolder;

            public RecordFiles(string serviceRecordsFolder)
            {
                _serviceRecordsFolder = serviceRecordsFolder;
            }

            public async Task<IEnumerable<string>> Files()
            {
                    return DirectoryEnumerator.GetFiles(_serviceRecordsFolder);
            }
      }
}
