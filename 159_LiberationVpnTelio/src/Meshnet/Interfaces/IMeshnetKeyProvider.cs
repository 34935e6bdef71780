using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Models;

namespace Liberation.Vpn.Telio.Meshnet.Interfaces;

public interface IMeshnetKeyProvider
{
    Task<string> GetPrivateKey(int userId);
    Task<string> GetPublicKey(int userId);
    Task<MeshnetKeyPair> GenerateKeys(int userId);
    void DeleteKeys();
}
