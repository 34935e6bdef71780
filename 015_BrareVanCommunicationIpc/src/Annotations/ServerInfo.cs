using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Annotations;

/// <summary>What every routed server answers besides its own services: liveness, capabilities, key exchange.</summary>
public interface IMelranexGrpcServerInfo
{
    Task<string> Ping();

    Task<string> GetCapabilities();

    Task<string[]> ImplementedInterfaces();

    Task<GrpcKeyExchangeResponse> ExchangeKeysAsync(byte[] clientPublicKey);

    bool IsSessionValid(string sessionToken);
}

/// <summary>The server's half of a key exchange, or the error code that refused it.</summary>
public class GrpcKeyExchangeResponse
{
    public byte[] ServerPublicKey { get; set; } = [];

    public byte[] SessionToken { get; set; } = [];

    public int ErrorCode { get; set; }

    public string? ErrorDetails { get; set; }
}
