/*
 * States of a diagnostics run: not started, executing, complete or failed.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums
{
    public enum CurrentDiagnosticsState
    {
        NotStarted,
        Executing,
        Complete,
        Failed,
    }
}
