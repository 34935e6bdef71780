/*
 * A source that asynchronously supplies the files, as strings, to collect for diagnostics.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics
{
    public interface IDiagnosticsFiles
    {
        Task<IEnumerable<string>> Files();
    }
}
