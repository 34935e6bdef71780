using System.Threading.Tasks;
using BrareVan.CalroRio.Models;

namespace BrareVan.CalroRio.AdapterSetup;

public interface IInterfaceSetupManager
{
    Task Configure(uint interfaceIndex, WhisperConnectionRequest request);

    Task Clear(uint interfaceIndex);
}
