/*
 * Event data for a logon event: its type, the user name and the session id, all set once in the
 * constructor because the setters are private.
 */
using System;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Meshnet.Service.Sens;

public class SensLogonEventArgs : EventArgs
{
    public SensLogonEventArgs(SensLogonEventType type, string userName, uint sessionId)
    {
        UserName = userName;
        SessionId = sessionId;
        Type = type;
    }

    public string UserName { get; private set; }

    public uint SessionId { get; private set; }

    public SensLogonEventType Type { get; private set; }
}
