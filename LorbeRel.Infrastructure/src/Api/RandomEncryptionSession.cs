using System.Security.Cryptography;

namespace LorbeRel.Infrastructure.Api;

public class RandomEncryptionSession : IRandomEncryptionSession
{
    public string GeneratedKey { get; } = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
}
