/*
 * Keeps one stored meshnet key pair tied to a user id. GenerateKeys asks the connection manager
 * for a new pair and saves it to storage together with the user id. GetPrivateKey, GetPublicKey
 * and ValidKeysExists each read storage and accept the stored pair only when its UserId matches
 * the requested one, so keys saved for another user count as absent. DeleteKeys clears storage.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace BrareVan.LorbeRel.Connection.Telio.Providers;

public class MeshnetKeyProvider : IMeshnetKeyProvider
{
    private readonly IMeshnetKeysStorage _storage;
    private readonly ITelioBase _connectionManager;
    private readonly ILogger _logger;

    public MeshnetKeyProvider(
        IMeshnetKeysStorage storage,
        ITelioBase connectionManager,
        ILoggerFactory loggerFactory)
    {
        _storage = storage;
        _connectionManager = connectionManager;
        _logger = loggerFactory.CreateLogger<MeshnetKeyProvider>();
    }

    /// <summary>
    /// Returns null both when nothing is stored and when the stored keys belong to another user;
    /// for example, keys saved for user 7 and requested for user 8 give null.
    /// </summary>
    public async Task<string?> GetPrivateKey(int userId)
    {
        _logger.LogInformationForReport("Getting privateKey");
        var storedKeys = await _storage.GetKeys();
        if (storedKeys != null && ValidateKeys(storedKeys, userId))
        {
            _logger.LogInformationForReport("Returning saved privateKey");
            return storedKeys.PrivateKey;
        }
        _logger.LogInformationForReport("Saved privateKey is not found.");

        return null;
    }

    public async Task<string?> GetPublicKey(int userId)
    {
        _logger.LogInformationForReport("Getting publicKey");
        var storedKeys = await _storage.GetKeys();
        if (storedKeys != null && ValidateKeys(storedKeys, userId))
        {
            _logger.LogInformationForReport("Returning saved publicKey");
            return storedKeys.PublicKey;
        }
        _logger.LogInformationForReport("Saved publicKey is not found.");

        return null;
    }

    public async Task<MeshnetKeyPair> GenerateKeys(int userId)
    {
        _logger.LogInformationForReport("Generating new keys");
        var keysResult = await _connectionManager.GenerateKeyPair();
        var generated = (MeshnetKeyPair)keysResult;
        // The stored record carries the user id so that later reads can reject keys generated for
        // a different user.
        var keys = new MeshnetKeys
        {
            PrivateKey = generated.PrivateKey,
            PublicKey = generated.PublicKey,
            UserId = userId
        };
        _logger.LogInformationForReport("Saving new keys");
        await _storage.Save(keys);

        _logger.LogInformationForReport("Returning newly generated key pair");
        // The caller receives the generated pair itself, not the MeshnetKeys record that was
        // saved.
        return generated;
    }

    /// <summary>
    /// Only the user id is compared and the key contents are not checked, so any stored pair with a
    /// matching UserId counts as valid.
    /// </summary>
    private bool ValidateKeys(MeshnetKeys meshnetKeys, int userId)
    {
        var valid = meshnetKeys.UserId == userId;
        _logger.LogInformationForReport("Keys valid: {valid}", valid);
        return valid;
    }

    /// <summary>
    /// Returns void, so callers cannot wait on or observe the storage deletion.
    /// </summary>
    public void DeleteKeys()
    {
        _logger.LogInformationForReport("Deleting meshnet keys");
        _storage.DeleteKeys();
    }

    /// <summary>
    /// Uses the same user-id check as the getters, so true means both getters would return the
    /// stored keys for that user at that moment.
    /// </summary>
    public async Task<bool> ValidKeysExists(int userId)
    {
        var storedKeys = await _storage.GetKeys();
        if (storedKeys != null && ValidateKeys(storedKeys, userId))
        {
            _logger.LogInformationForReport($"Valid keys exists.");
            return true;
        }

        return false;
    }
}
