/*
 * Event record for an IPv4 route table change, giving the destination network, interface index and
 * notification type.
 */
using BrareVan.Communication.InProcess;
using System.Net;
using static Vanara.PInvoke.IpHlpApi;

namespace LorbeRel.Service.Route.RouteConfiguration.Models;

internal readonly record struct RouteConfigurationForIPv4Changed(
    IPNetwork UpdatedRouteDestination,
    uint UpdatedRouteInterfaceIndex,
    MIB_NOTIFICATION_TYPE UpdateType) : IBaseEvent
{
    /// <summary>
    /// Only parameter changes and deletions count, so additions give false.
    /// </summary>
    public bool IsRouteModified => UpdateType is MIB_NOTIFICATION_TYPE.MibParameterNotification or MIB_NOTIFICATION_TYPE.MibDeleteInstance;
}
