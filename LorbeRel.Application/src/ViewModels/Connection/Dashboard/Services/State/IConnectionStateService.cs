using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;

/// <summary>
/// The dashboard's current connection state, which tells a reconnect apart from a plain disconnect.
/// </summary>
public interface IConnectionStateService
{
    IConnectionState State { get; }
}
