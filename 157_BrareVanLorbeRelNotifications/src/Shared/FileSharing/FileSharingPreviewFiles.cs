using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Messages;

public record FileSharingPreviewFiles(string DeviceIp, string DeviceDisplayName) : IUiEvent;
