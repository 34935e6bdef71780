/*
 * Contract for running diagnostics with two options, returning a DiagnosticsResult, and exposing a
 * nullable ticket number and an archive path.
 */
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public interface IDiagnosticsManager
{
    int? ZendeskTicketNumber { get; }

    string DiagnosticsArchivePath { get; }

    Task<DiagnosticsResult> ExecuteDiagnostics(bool includeInstalledApps, bool attachSystemDumps);
    Task NavigateToLogsDirectory();
}
