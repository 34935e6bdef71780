namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

public interface IAdAndTrackerBlockerTimer
{
    bool IsRunning { get; }

    void Start();

    void Stop();
}
