using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// Shows whether the Lite (DNS-level) protection is active, following the state the service pushes.
/// </summary>
public sealed class LiteProtectionStatusCardViewModel : Screen
{
    private readonly IEventTarget _eventTarget;

    public bool IsProtectionActive
    {
        get;
        private set { field = value; NotifyOfPropertyChange(); }
    }

    public LiteProtectionStatusCardViewModel(IEventTarget eventTarget)
    {
        _eventTarget = eventTarget;
        _eventTarget.Subscribe<CyberSecActiveState>(OnCyberSecActiveState);
    }

    private Task OnCyberSecActiveState(CyberSecActiveState state, CancellationToken ct)
    {
        IsProtectionActive = state.CyberSecActive;
        return Task.CompletedTask;
    }
}
