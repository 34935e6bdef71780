using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;

internal readonly struct ShowFileSharingMainWindow : IBaseEvent;

internal readonly struct ShowFileSharingHistory : IBaseEvent;
