namespace LorbeRel.Infrastructure.Api;

/// <summary>A key made once per process, with which the service and the app XOR the meshnet map they pass.</summary>
public interface IRandomEncryptionSession
{
    string GeneratedKey { get; }
}
