/*
 * Contract that raises logon events and lists the users who are logged in.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.Service.Sens
{
    public interface ISensEvents
    {
        event EventHandler<SensLogonEventArgs> LogonEvent;

        string[] GetLoggedInUsers();
    }
}
