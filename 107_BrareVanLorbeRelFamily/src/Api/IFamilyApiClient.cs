/*
 * Client for the family service: it reads user groups, registers this device, and sends events and
 * feature states for a device id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Api;

internal interface IFamilyApiClient
{
    Task<UserGroupsResult> GetUserGroups(CancellationToken cancellationToken);
    Task<DeviceRegistrationResult> RegisterDevice(string hardwareIdentifier, string name, CancellationToken cancellationToken);
    /// <summary>
    /// Events and feature updates both take the device id that RegisterDevice produced.
    /// </summary>
    Task<FamilyApiResult> SendEvents(string deviceId, EventContract[] events, CancellationToken cancellationToken);
    Task<FamilyApiResult> UpdateFeatureState(string deviceId, string featureIdentifier,
                                             FeatureStateContract state, CancellationToken cancellationToken);
}
