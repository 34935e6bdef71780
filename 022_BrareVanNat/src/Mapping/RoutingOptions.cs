/*
 * Bundles the NAT's callbacks and logging settings. Each callback defaults to a no-op, or to
 * logging every packet, so callers can invoke them without null checks. Log passes text to
 * OnLogAction only when its level is at or above LogLevel.
 */
using System.Net;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Utilities;

namespace BrareVan.Nat.Mapping;

public class RoutingOptions
{
    public Action<IPAddress> OnClientConnected = _ => { };
    
    public Action<IPAddress> OnClientDisconnected = _ => { };
    
    public Func<TargetInterface, IpPortPair, bool> DoLogPacket = (_, _) => true;

    public MelranexLogLevel LogLevel { get; set; } =  MelranexLogLevel.Debug;

    public Action<MelranexLogLevel, string> OnLogAction = (_, _) => { };
    public bool ShouldAcceptAllClients;

    /// <summary>
    /// Takes a function, so the message text is built only when it will be logged.
    /// </summary>
    public void Log(Func<string> textFn, MelranexLogLevel level = MelranexLogLevel.Debug)
    {
        if (ShouldLog(level))
        {
            OnLogAction(level, textFn());
        }
    }
    
    public void Log(string text, MelranexLogLevel level = MelranexLogLevel.Debug)
    {
        if (ShouldLog(level))
        {
            OnLogAction(level, text);
        }
    }

    public bool ShouldLog(MelranexLogLevel level = MelranexLogLevel.Debug)
    {
        return level >= LogLevel;
    }
}
