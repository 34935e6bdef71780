namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;

public interface IConnectionState
{
    ConnectionState State { get; }
}
