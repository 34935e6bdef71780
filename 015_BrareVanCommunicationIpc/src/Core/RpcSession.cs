using System;
using System.Security.Cryptography;
using Google.Protobuf;
using Melranex.Communication.Ipc.Grpc;

namespace BrareVan.Communication.Ipc.Core;

/// <summary>
/// An encrypted session between two endpoints. Both sides derive the same AES-256 key from an ECDH (P-256)
/// exchange; each message is sealed with AES-GCM under a fresh nonce. The token names the session on the wire.
/// </summary>
public class RpcSession
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    private readonly byte[] _key;

    public RpcSession(Guid token, byte[] publicKey, byte[] key)
    {
        Token = token;
        PublicKey = publicKey;
        _key = key;
    }

    public Guid Token { get; }

    /// <summary>This side's ECDH public key (SubjectPublicKeyInfo), sent to the other side in the exchange.</summary>
    public byte[] PublicKey { get; }

    /// <summary>Server side of the exchange: a new key pair and token for the client's public key.</summary>
    public static RpcSession Create(byte[] clientPublicKey)
    {
        using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
        return new RpcSession(Guid.NewGuid(), ecdh.ExportSubjectPublicKeyInfo(), DeriveKey(ecdh, clientPublicKey));
    }

    /// <summary>The shared key of <paramref name="own"/> and the other side's public key.</summary>
    public static byte[] DeriveKey(ECDiffieHellman own, byte[] otherPublicKey)
    {
        using var other = ECDiffieHellman.Create();
        other.ImportSubjectPublicKeyInfo(otherPublicKey, out _);
        return own.DeriveKeyFromHash(other.PublicKey, HashAlgorithmName.SHA256);
    }

    /// <summary>Seals <paramref name="data"/> for the other side; null when it cannot be sealed.</summary>
    public EncryptedRequest? EncryptRequest(byte[] data)
    {
        try
        {
            var (nonce, sealedData) = Seal(data);
            return new EncryptedRequest
            {
                SessionToken = ByteString.CopyFrom(Token.ToByteArray()),
                Nonce = nonce,
                Data = sealedData,
            };
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    /// <summary>Seals a reply; the result's status travels beside it in clear.</summary>
    public EncryptedResponse EncryptResponse(byte[] data, RpcResult result)
    {
        var (nonce, sealedData) = Seal(data);
        return new EncryptedResponse
        {
            Success = result.IsSuccess,
            ErrorCode = (int)result.ErrorCode,
            Nonce = nonce,
            Data = sealedData,
        };
    }

    /// <summary>Opens sealed data; throws <see cref="CryptographicException"/> when it was not sealed with this session.</summary>
    public byte[] Decrypt(ByteString nonce, ByteString sealedData)
    {
        var input = sealedData.Span;
        if (input.Length < TagSize)
        {
            throw new CryptographicException("Sealed data is too short.");
        }

        var plain = new byte[input.Length - TagSize];
        using var aes = new AesGcm(_key, TagSize);
        aes.Decrypt(nonce.Span, input[..plain.Length], input[plain.Length..], plain);
        return plain;
    }

    private (ByteString Nonce, ByteString Data) Seal(byte[] data)
    {
        var nonce = RandomNumberGenerator.GetBytes(NonceSize);
        var output = new byte[data.Length + TagSize];
        using var aes = new AesGcm(_key, TagSize);
        aes.Encrypt(nonce, data, output.AsSpan(0, data.Length), output.AsSpan(data.Length));
        return (ByteString.CopyFrom(nonce), ByteString.CopyFrom(output));
    }
}
