using MediatR;

namespace ThreatProtectionService.Core.Messages;

public class SetTokenMessage : INotification
{
    public string? Token { get; init; }
}
