/*
 * Contract for counting successful VPN and Meshnet connections within a three-minute window.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionSuccessCounter
{
    Task<int> ReturnSuccessConnectionCountIn3Minutes();
    Task<int> ReturnMeshnetSuccessConnectionCountIn3Minutes();
}
