/*
 * Contract that checks the server status for the given UI connect parameters and returns a boolean
 * result.
 */
namespace BrareVan.LorbeRel.Vpn.Services;

using global::LorbeRel.Core.Models.UiStates;

public interface IServerStatusValidator
{
    bool ValidateServerStatus(UiConnectParameters connectParameters);
}
