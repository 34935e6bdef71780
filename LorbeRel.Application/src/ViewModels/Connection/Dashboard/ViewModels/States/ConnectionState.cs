namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;

public enum ConnectionState
{
    Disconnected,
    Reconnecting
}
