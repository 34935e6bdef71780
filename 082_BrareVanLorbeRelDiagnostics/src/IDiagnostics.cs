/*
 * Declares an asynchronous source of diagnostic output as a sequence of strings.
 */
namespace BrareVan.LorbeRel.Diagnostics;

public interface IDiagnostics
{
    Task<IEnumerable<string>> Output();
}
