/*
 * Contract for pausing the VPN for a duration. Snoozing reports the paused state, Resume runs
 * synchronously, and AbortPause is awaited.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionPauseService
{
    bool Snoozing { get; }

    Task Pause(TimeSpan duration);

    void Resume();

    Task AbortPause();
}
