/*
 * MediatR notification that carries a ThreatProtectionSettings instance to its handlers; the
 * constructor sets Settings, which stays writable.
 */
using MediatR;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtectionService.Core.Messages;

public class ThreatProtectionSettingsUpdated : INotification
{
    public ThreatProtectionSettingsUpdated(ThreatProtectionSettings settings)
    {
        Settings = settings;
    }

    public ThreatProtectionSettings Settings { get; set; }
}
