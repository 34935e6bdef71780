namespace LorbeRel.Service.RemoteConfig;

public interface ILocalConfigManager
{
    void Write(ConfigResponse entity);

    ConfigResponse GetLocalConfig();
}
