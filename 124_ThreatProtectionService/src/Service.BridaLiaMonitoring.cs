namespace ThreatProtectionService;

public sealed partial class Service
{
    /// <summary>
    /// Every 15 s, stops the features when neither the app's pipe nor its process exists.
    /// </summary>
    private void StartBridaLiaMonitoring()
    {
        _periodicTask.Start(ct => _bridaLiaMonitoring.StopFeaturesIfBridaLiaIsNotRunning(ct));
    }
}
