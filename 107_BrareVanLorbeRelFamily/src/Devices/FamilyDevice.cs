using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Storage;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using DeviceId;
using SQLite;

namespace BrareVan.LorbeRel.Family.Devices;

/// <summary>
/// Registers this machine in the group service once per user and keeps the device id it gets in
/// the family database.
/// </summary>
internal sealed class FamilyDevice : IFamilyDevice
{
    private readonly FamilyDatabase _database;
    private readonly IFamilyApiClient _api;
    private readonly ICurrentUser _currentUser;
    private readonly SemaphoreSlim _registering = new(1, 1);

    public FamilyDevice(FamilyDatabase database, IFamilyApiClient api, ICurrentUser currentUser)
    {
        _database = database;
        _api = api;
        _currentUser = currentUser;
    }

    public async Task<string> GetId(CancellationToken cancellationToken)
    {
        var userId = _currentUser.User?.Id ?? throw new FamilyDeviceException("No user is logged in");
        await _registering.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (_database.Run<DeviceRow, string?>(c => c.Find<DeviceRow>(userId)?.DeviceId, null, "read the family device id") is { } saved)
            {
                return saved;
            }

            var hardwareIdentifier = new DeviceIdBuilder().AddMachineName().AddOsVersion().AddUserName().ToString();
            var result = await _api.RegisterDevice(hardwareIdentifier, Environment.MachineName, cancellationToken).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                throw new FamilyDeviceException($"Failed to register the device: {result.Error}", result.Exception);
            }

            _database.Run<DeviceRow, int>(c => c.InsertOrReplace(new DeviceRow { UserId = userId, DeviceId = result.DeviceId }), 0,
                "save the family device id");
            return result.DeviceId;
        }
        finally
        {
            _registering.Release();
        }
    }

    [Table("Devices")]
    private sealed class DeviceRow
    {
        [PrimaryKey]
        public int UserId { get; set; }

        public string DeviceId { get; set; } = string.Empty;
    }
}

internal sealed class FamilyDeviceException(string message, Exception? innerException = null) : FamilyException(message, innerException);
