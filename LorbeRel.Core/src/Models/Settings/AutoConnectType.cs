namespace LorbeRel.Core.Models.Settings;

public enum AutoConnectType
{
    Off,
    OnUntrustedWifi
}
