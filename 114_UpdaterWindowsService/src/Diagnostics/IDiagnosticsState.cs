/*
 * Diagnostics consent flag that can change at run time, registered as one shared instance.
 */
namespace UpdaterWindowsService.Diagnostics
{
    public interface IDiagnosticsState
    {
        void UpdateDiagnosticsConsent(bool isEnabled);

        bool DiagnosticsEnabled { get; }
    }
}
