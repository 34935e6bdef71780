namespace UpdaterWindowsService.Diagnostics
{
    /// <summary>Whether diagnostics may be sent: set from the products' consent at each scan.</summary>
    public class DiagnosticsState : IDiagnosticsState
    {
        public void UpdateDiagnosticsConsent(bool isEnabled) => DiagnosticsEnabled = isEnabled;

        public bool DiagnosticsEnabled { get; private set; }
    }
}
