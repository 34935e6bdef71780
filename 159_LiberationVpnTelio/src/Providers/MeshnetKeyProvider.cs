/*
 * Supplies a meshnet key pair tied to a user id. It reuses the stored pair when that pair's user
 * id matches, and otherwise asks the connection manager for a new pair, which is saved before it
 * is returned. GetPrivateKey and GetPublicKey share the same read, validate or generate path, so a
 * mismatch on either call replaces the stored pair for both. Each step is logged to a memory
 * logger and a file logger through LogInfoLine.
 */
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace Liberation.Vpn.Telio.Providers;

public class MeshnetKeyProvider : IMeshnetKeyProvider
{
    private readonly IMeshnetKeysStorage _storage;
    private readonly IMeshnetConnectionManager _connectionManager;
    private readonly ILogger _memoryLogger;
    private readonly ILogger _fileLogger;

    public MeshnetKeyProvider(IMeshnetKeysStorage storage, IMeshnetConnectionManager connectionManager,
        ILoggerFactory loggerFactory)
    {
        _storage = storage;
        _connectionManager = connectionManager;
        _fileLogger = loggerFactory.CreateLogger<MeshnetKeyProvider>();
        _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");
    }

    public async Task<string> GetPrivateKey(int userId)
    {
        LogInfoLine("Getting privateKey");
        var savedKeys = await _storage.GetKeys();

        // A null read and a pair saved for another user both fall through to generation. For
        // example, a stored UserId of 7 with a userId argument of 8 produces and saves a new pair.
        if (savedKeys is not null && ValidateKeys(savedKeys, userId))
        {
            LogInfoLine("Returning saved privateKey");
            return savedKeys.PrivateKey;
        }

        var newKeys = await GenerateKeys(userId);

        return newKeys.PrivateKey;
    }

    public async Task<string> GetPublicKey(int userId)
    {
        LogInfoLine("Getting publicKey");
        var savedKeys = await _storage.GetKeys();

        if (savedKeys is not null && ValidateKeys(savedKeys, userId))
        {
            LogInfoLine("Returning saved publicKey");
            return savedKeys.PublicKey;
        }

        var newKeys = await GenerateKeys(userId);

        return newKeys.PublicKey;
    }

    /// <summary>
    /// Keys come from the connection manager, not from this class. The saved record adds the userId
    /// so later lookups can match it. The caller receives the manager's pair, not the saved record.
    /// </summary>
    public async Task<MeshnetKeyPair> GenerateKeys(int userId)
    {
        LogInfoLine("Generating new keys");
        var keys = await _connectionManager.GenerateKeys();
        var meshnetKeys = new MeshnetKeys
        {
            PrivateKey = keys.PrivateKey,
            PublicKey = keys.PublicKey,
            UserId = userId
        };

        LogInfoLine("Saving new keys");
        await _storage.Save(meshnetKeys);

        LogInfoLine("Returning newly generated privateKey");
        return keys;
    }

    /// <summary>
    /// Only the user id is compared. The key strings themselves are never inspected, so any stored
    /// keys for the right user are accepted.
    /// </summary>
    private bool ValidateKeys(MeshnetKeys meshnetKeys, int userId)
    {
        var valid = meshnetKeys.UserId == userId;
        LogInfoLine($"Keys valid: {valid}");
        return valid;
    }

    /// <summary>
    /// Once the storage removes the pair, a later Get call that reads no saved keys generates and
    /// stores a fresh pair.
    /// </summary>
    public void DeleteKeys()
    {
        LogInfoLine("Deleting meshnet keys");
        _storage.DeleteKeys();
    }

    /// <summary>
    /// Every message goes to both loggers, so the in-memory and file logs record the same sequence.
    /// </summary>
    private void LogInfoLine(string message)
    {
        _memoryLogger.LogInformation(message);
        _fileLogger.LogInformation(message);
    }
}
