/*
 * Data-less record event implementing IBaseEvent; only its type carries meaning.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;

using BrareVan.Communication.InProcess;

internal record ShowFileSharingNewTransferWindow : IBaseEvent;
