/*
 * Holds the Firefox demand's progress, which the demanders and the resolver share, plus a one-slot
 * async lock that the resolver holds for one whole accept-demands pass.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal class DemanderProgressKeeper : IDemanderProgressKeeper
{
    /// <summary>
    /// Allows one Enter at a time; each Enter must be paired with one Exit, which returns the count
    /// from before the release.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public StateProgress FirefoxStateChangeProgress { get; private set; }

    public void AcceptFirefox()
    {
        FirefoxStateChangeProgress = StateProgress.Accepted;
    }

    public void ResetFirefox()
    {
        FirefoxStateChangeProgress = StateProgress.None;
    }

    public void DeclineAll()
    {
        FirefoxStateChangeProgress = StateProgress.Declined;
    }

    public bool AnyDeclined()
    {
        return FirefoxStateChangeProgress == StateProgress.Declined;
    }

    public Task Enter()
    {
        return _semaphore.WaitAsync();
    }

    public int Exit()
    {
        return _semaphore.Release();
    }
}
