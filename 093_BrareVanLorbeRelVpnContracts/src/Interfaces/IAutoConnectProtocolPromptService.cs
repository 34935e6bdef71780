/*
 * Contract for showing an auto-connect protocol dialog and awaiting a boolean answer.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IAutoConnectProtocolPromptService
{
    Task<bool> ShowAutoConnectProtocolDialog();
}
