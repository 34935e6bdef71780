    /*
     * Returns the analytics file, found by joining the given folder and file name, as a one-item
     * list when it exists and as an empty list otherwise.
     */
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

    public class AnalyticsFiles : IDiagnosticsFiles
    {
        private readonly string _commonApplicationFolder;
        private readonly string _fileName;

        public AnalyticsFiles(string commonApplicationFolder, string fileName)
        {
            _commonApplicationFolder = commonApplicationFolder;
            _fileName = fileName;
        }

        /// <summary>
        /// Nothing is awaited, so the existence check runs synchronously when the method is called.
        /// </summary>
        public async Task<IEnumerable<string>> Files()
        {
            var filePath = Path.Combine(_commonApplicationFolder, _fileName);

            return File.Exists(filePath) ? [filePath] : [];
        }
    }
