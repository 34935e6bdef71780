/*
 * Declares an asynchronous method, Files, that returns a sequence of strings.
 */
namespace BrareVan.LorbeRel.Diagnostics;

public interface IDiagnosticsFiles
{
    Task<IEnumerable<string>> Files();
}
