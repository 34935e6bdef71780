/*
 * Reports the analytics database as a diagnostics file: the result holds its full path when
 * fendato.db exists directly in the given folder, and is empty otherwise.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class AnalyticsFiles : IDiagnosticsFiles
{
    private const string FendatoDatabaseName = "fendato.db";

    private readonly string commonApplicationFolder;

    public AnalyticsFiles(string commonApplicationFolder)
    {
        this.commonApplicationFolder = commonApplicationFolder;
    }

    public async Task<IEnumerable<string>> Files()
    {
        var databasePath = Path.Combine(commonApplicationFolder, FendatoDatabaseName);

        // Existence is checked each time Files() is called, so a database created later is not
        // missed by an earlier check.
        return File.Exists(databasePath)
            ? new[] { databasePath }
            : Enumerable.Empty<string>();
    }
}
