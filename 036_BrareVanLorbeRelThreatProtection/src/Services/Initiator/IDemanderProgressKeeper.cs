using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

public interface IDemanderProgressKeeper
{
    StateProgress FirefoxStateChangeProgress { get; }
    void AcceptFirefox();
    void ResetFirefox();
    void DeclineAll();
    bool AnyDeclined();
    Task Enter();
    int Exit();
}
