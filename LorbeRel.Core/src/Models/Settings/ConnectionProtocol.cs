namespace LorbeRel.Core.Models.Settings;

public enum ConnectionProtocol
{
    Default,
    Auto,
    AutoDiscovered,
    Automatic,
    Manual,
    Smart,
    CalroRio,
    ValsaLia,
    TCP,
    UDP,
    TcpAndUdp,
    TcpSpecified,
    UdpSpecified,
    Melranex
}
