namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

public interface IAdvancedBrowsingProtectionTimer
{
    bool IsRunning { get; }

    void Start();

    void Stop();
}
