namespace BrareVan.Communication.Pipes.Factory;

/// <summary>
/// Discovery request: the client's public key (32 bytes).
/// </summary>
internal record PublicRequest(byte[] PublicKey);
