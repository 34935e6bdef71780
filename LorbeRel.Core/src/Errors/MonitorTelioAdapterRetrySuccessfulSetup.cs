namespace LorbeRel.Core.Errors;

/// <summary>
/// Reports that the tunnel adapter came up only after a retry; details go to Data.
/// </summary>
public class MonitorTelioAdapterRetrySuccessfulSetup : LorbeRelCoreException
{
    public MonitorTelioAdapterRetrySuccessfulSetup(string message, string details) : base(message)
    {
        Data["Details"] = details;
    }
}
