/*
 * Exposes a nullable logon event and a string array of logged-in users.
 */
using System;

namespace LorbeRel.Service.Sens;

public interface ISensEvents
{
    event EventHandler<SensLogonEventArgs>? LogonEvent;
    string[] GetLoggedInUsers();
}
