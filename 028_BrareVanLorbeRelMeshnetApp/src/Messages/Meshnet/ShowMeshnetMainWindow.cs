using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

/// <summary>Opens the main window on the meshnet tab.</summary>
internal readonly struct ShowMeshnetMainWindow : IBaseEvent;
