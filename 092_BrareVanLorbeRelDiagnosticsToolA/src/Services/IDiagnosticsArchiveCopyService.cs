/*
 * Contract for asynchronously copying a file to the desktop under a given name.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public interface IDiagnosticsArchiveCopyService
{
    Task<string> TryCopyFileToDesktop(string source, string targetName);
}
