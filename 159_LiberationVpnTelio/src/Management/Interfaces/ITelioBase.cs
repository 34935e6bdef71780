using System.Threading.Tasks;
using DraviRel.Telio;

namespace Liberation.Vpn.Telio.Management.Interfaces;

public interface ITelioBase
{
    TelioAdapterType CurrentTelioAdapterType { get; }

    Task<string> GetPrivateKey();

    string ClampKey(string originalKey);
}
