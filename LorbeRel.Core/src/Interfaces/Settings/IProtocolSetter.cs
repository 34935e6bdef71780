using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IProtocolSetter
{
    void SetConnectionProtocol(ConnectionProtocol protocol);
}
