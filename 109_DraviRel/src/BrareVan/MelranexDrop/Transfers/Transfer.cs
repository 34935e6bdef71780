/*
 * Represents one transfer with a peer: its ID, direction, creation time, state history and files.
 * The last element of States is taken as the current state, so events must be appended in order.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace BrareVan.MelranexDrop.Transfers;

internal class Transfer
{
    public Guid ID { get; set; }

    [JsonInclude]
    public string PeerID { get; set; } = string.Empty;

    public long Created { get; set; }

    [JsonInclude]
    public TransferStateEvent[] States { get; set; } = Array.Empty<TransferStateEvent>();

    [JsonInclude]
    public TransferPath[] Paths { get; set; } = Array.Empty<TransferPath>();

    /// <summary>
    /// Serialized by enum name rather than by number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public TransferType Type { get; set; }

    internal long GetSize() => Paths.Sum(path => path.Size);

    internal InternalTransferState? GetCurrentState() =>
        States.Length > 0 ? States[States.Length - 1].State : null;

    private TransferStateEvent? GetLastStateEvent() =>
        States.Length > 0 ? States[States.Length - 1] : null;

    /// <summary>
    /// A code is returned only while the latest state is failed, even if earlier events carried
    /// one.
    /// </summary>
    internal long? GetStatusCode() =>
        GetCurrentState() == InternalTransferState.failed ? GetLastStateEvent()?.StatusCode : null;

    internal TransferPath? GetLastPathEvent() =>
        Paths.Length > 0 ? Paths[Paths.Length - 1] : null;

    public override string ToString() =>
        $"{Type} (transfer_id: '{ID}', peer: {PeerID}, paths: {Paths.Length}, state: '{GetCurrentState()?.ToString() ?? "undefined"}')";
}
