namespace LorbeRel.Core.Models.Servers;

public enum ServerGroup
{
    Any,
    Standard,
    Dedicated,
    DedicatedIp,
    DedicatedIP,
    ObfuscatedDedicatedIp,
    DedicatedServer,
    Obfuscated,
    CalroRioObfuscated,
    AutoCalroRioObfuscated,
    Edge,
    P2P
}
