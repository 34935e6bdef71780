namespace LorbeRel.Core.Enums;

public enum SensLogonEventType
{
    Logon,
    Logoff,
    PostShell,
    RemoteConnect,
    SessionDisconnect,
    SessionReconnect,
    SessionUnlock
}
