/*
 * Once startup is over, and only when the route self-healer feature is on, registers a native IPv4
 * route-change notification. Each callback is turned into a RouteConfigurationForIPv4Changed event
 * published in-process. The callback copies the route row behind the native pointer, converts its
 * destination prefix and interface index, and publishes without waiting for any handler.
 * Exceptions other than NullReferenceException go to developer analytics and the log instead of
 * propagating into the native caller.
 */
using System;
using LorbeRel.Infrastructure.Connectivity;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Route.RouteConfiguration.Models;
using Vanara.PInvoke;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationListener : IAfterStartup
{
    private readonly IIpHlpApiPInvokeFacade _ipHlpApiInvokeFacade;
    private readonly ILogger<RouteConfigurationListener> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    /// <summary>
    /// The static field keeps the delegate reachable while native code holds a pointer to it. If
    /// the delegate were garbage-collected, the notification would call into freed memory.
    /// </summary>
    private static IpHlpApi.PIPINTERFACE_CHANGE_CALLBACK? _onRouteChangedDelegate;

    public RouteConfigurationListener(
        IIpHlpApiPInvokeFacade ipHlpApiInvokeFacade,
        ILogger<RouteConfigurationListener> logger,
        IEventFacade eventFacade,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    {
        _ipHlpApiInvokeFacade = ipHlpApiInvokeFacade;
        _logger = logger;
        _eventFacade = eventFacade;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
    }

    public Task OnAfterStartup()
    {
        if (!_featureConfig.CurrentValue.IsVpnConnectionRouteSelfHealerEnabled)
        {
            return Task.CompletedTask;
        }
        _onRouteChangedDelegate = PublishOnIPv4RouteChangedEvent;
        // The final false asks for no initial notification, so only later route changes trigger
        // the callback. IntPtr.Zero is passed as the caller context, which the callback does not
        // read.
        _ipHlpApiInvokeFacade.NotifyRouteChange(Ws2_32.ADDRESS_FAMILY.AF_INET, _onRouteChangedDelegate,
            IntPtr.Zero, false, out var notificationHandle);
        return Task.CompletedTask;
    }

    private void PublishOnIPv4RouteChangedEvent(IntPtr callerContext, IntPtr dataPointer,
        IpHlpApi.MIB_NOTIFICATION_TYPE changeType)
    {
        try
        {
            // dataPointer addresses a MIB_IPFORWARD_ROW2 that describes the changed route. It is
            // copied into a managed struct before any field is read.
            var ipForwardRow =
                Marshal.PtrToStructure<IpHlpApi.MIB_IPFORWARD_ROW2>(dataPointer);

            if (ipForwardRow.DestinationPrefix.Prefix.si_family != Ws2_32.ADDRESS_FAMILY.AF_INET)
            {
                return; // Not needed to react to routes changed to IPv6.
            }

            var routeConfigurationForIPv4ChangedNotification = new RouteConfigurationForIPv4Changed(
                new System.Net.IPNetwork(
                    new IPAddress(ipForwardRow.DestinationPrefix.Prefix.Ipv4.sin_addr.S_un_b),
                    ipForwardRow.DestinationPrefix.PrefixLength),
                ipForwardRow.InterfaceIndex,
                changeType
            );
            // The event is published without awaiting, so event handlers never hold up the native
            // callback.
            _eventFacade.PublishAndForget(routeConfigurationForIPv4ChangedNotification);
        }
        catch (NullReferenceException)
        {
        }
        catch (Exception ex)
        {
            // The raw pointer value is recorded so that a failed conversion can be matched to the
            // notification that caused it.
            _developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object>()
                { { "PublishingIPv4RouteChangedEventFailedOnDataPointer", dataPointer } });
            _logger.LogWarning(ex,
                "Exception occured while trying to get information about routing table change from a pointer {dataPointer}.",
                dataPointer);
        }
    }
}
