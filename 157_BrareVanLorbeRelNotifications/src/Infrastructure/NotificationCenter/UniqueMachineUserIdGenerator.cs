/*
 * Produces the per-user app id that NotificationCenterClient uses as its MQTT identity and message
 * filter, delegating the derivation to GenerateUniqueAppUserId.
 */
#nullable enable
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using DeviceId;
using DeviceId.Components;

using Microsoft.Extensions.Logging;

using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

public partial class UniqueMachineUserIdGenerator : IUniqueMachineUserIdGenerator
{
    private readonly ILogger<UniqueMachineUserIdGenerator> _logger;

    public UniqueMachineUserIdGenerator(
        ILogger<UniqueMachineUserIdGenerator> logger)
    {
        _logger = logger;
    }

    public async Task<string> GetUniqueAppUserId(User user)
    {
        try
        {
            // Runs the derivation on the thread pool, so the caller's thread does not wait on it.
            var uniqueMachineId = await Task.Run(() => GenerateUniqueAppUserId(user)).ConfigureAwait(false);
            _logger.LogDebug("Generated unique_user_app_id: {UniqueUserAppId}", uniqueMachineId);
            return uniqueMachineId;
        }
        catch (Exception ex)
        {
            // Any failure gives a random GUID string instead, so two failed calls for the same
            // user return different ids.
            var fallback = Guid.NewGuid().ToString();
            _logger.LogError(ex,
                "Failed to generate unique_user_app_id, using fallback: {UniqueUserAppId}",
                fallback);
            return fallback;
        }
    }

    private static string Hash(string input)
    {
        // Takes SHA-1 over the UTF-8 bytes of the input and passes the result through ToHex, so
        // equal inputs always give equal results.
        return SHA1.HashData(Encoding.UTF8.GetBytes(input)).ToHex();
    }
}
