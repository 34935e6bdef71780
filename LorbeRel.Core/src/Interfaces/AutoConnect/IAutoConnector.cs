namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnector
{
    void StopAutoConnecting();
}
