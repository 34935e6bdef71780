using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionAvailabilityHelper
{
    Task<bool> CanStart(bool isLoggedIn, CancellationToken ct = default);
    Task UpdateAvailability();
}
