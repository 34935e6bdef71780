using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Shell.Messages;

/// <summary> Published when the user closes the Wi-Fi security introduction. </summary>
public record DismissWifiSecNotification : IBaseEvent;
