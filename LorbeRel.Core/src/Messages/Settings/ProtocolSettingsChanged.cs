using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>The saved VPN protocol has changed; settings views read it again.</summary>
public record ProtocolSettingsChanged : IBaseEvent;
