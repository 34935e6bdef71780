using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// To transfer a file we should send an instance of this class.
/// </summary>
internal class MeshnetFileTransferInfo
{
    /// <summary>
    /// The unique key for device identification in meshnet for receiver.
    /// </summary>
    [JsonPropertyName("receiver_machine_identifier")]
    public string ReceiverMachineIdentifier { get; set; }

    /// <summary>
    /// The file name which needs to be transfered.
    /// </summary>
    [JsonPropertyName("file_name")]
    public string FileName { get; set; }

    /// <summary>
    /// Amount of files we will be sending to receiver.
    /// </summary>
    [JsonPropertyName("file_count")]
    public int FileCount { get; set; }

    /// <summary>
    /// All three values are stored unchecked, so a zero or negative file count or an empty file
    /// name reaches the serialized request as is.
    /// </summary>
    public MeshnetFileTransferInfo(string receiverMachineIdentifier, string fileName, int fileCount)
    {
        // The receiver is named by its machine identifier, not by its public key or hostname.
        ReceiverMachineIdentifier = receiverMachineIdentifier;
        FileName = fileName;
        FileCount = fileCount;
    }
}
