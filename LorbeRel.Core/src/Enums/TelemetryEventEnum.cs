namespace LorbeRel.Core.Enums;

public enum TelemetryEventEnum
{
    FileTransfersSendFilesButtonClicked,
    FileTransfersSendFolderButtonClicked
}
