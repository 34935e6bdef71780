namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectSettingManager
{
    Task SuspendAutoConnectOnManualDisconnect();
}
