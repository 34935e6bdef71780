/*
 * Contract for asynchronously producing a MeshnetKeyPair, returned through a Task with no
 * arguments.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

public interface IDeviceKeyPairGenerator
{
    Task<MeshnetKeyPair> GenerateKeyPair();
}
