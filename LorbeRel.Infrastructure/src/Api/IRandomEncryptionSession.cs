namespace LorbeRel.Infrastructure.Api;

/// <summary>The key with which the app XORs the meshnet map it passes to the service and the service reads it.</summary>
public interface IRandomEncryptionSession
{
    string GeneratedKey { get; }
}
