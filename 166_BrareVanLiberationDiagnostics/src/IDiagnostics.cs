/*
 * A diagnostics source that asynchronously produces lines of text output.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics
{
    public interface IDiagnostics
    {
        Task<IEnumerable<string>> Output();
    }
}
