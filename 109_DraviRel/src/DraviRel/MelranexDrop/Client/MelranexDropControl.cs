/*
 * Declares the client contract for configuring, starting, stopping and network-refreshing the drop
 * service, and exposes its event notifier. It also defines internal enums naming transfer states,
 * per-path states and transfer direction. The enum members are lowercase and kept exactly as
 * written.
 */
using Microsoft.CodeAnalysis;
using DraviRel.MelranexDrop.Client.Core.Logging;
using DraviRel.MelranexDrop.Client.Entities;
using DraviRel.MelranexDrop.Client.MelranexDropWrap;
using DraviRel.MelranexDrop.Client.Utilities;
using BrareVan.MelranexDrop.Utilities;
using System.Threading.Tasks;

#nullable enable

namespace DraviRel.MelranexDrop.Client;

public interface IMelranexDropManagerClient
{
    void SetStartupConfig(string ipAddress, MelranexDropConfigJson melranexDropConfig);
    /// <summary>
    /// Reports a NorddropResult, while StopAsync reports only a bool.
    /// </summary>
    Task<NorddropResult> StartAsync();
    Task<bool> StopAsync();
    bool IsStarted { get; }
    TransferEventNotifier EventNotifier { get; }
    Task<NorddropResult> NetworkRefreshAsync();
}

internal enum InternalTransferState
{
    cancel,
    failed
}

internal enum PathState
{
    pending,
    started,
    failed,
    completed,
    rejected,
    paused
}

internal enum TransferType
{
    incoming,
    outgoing
}
