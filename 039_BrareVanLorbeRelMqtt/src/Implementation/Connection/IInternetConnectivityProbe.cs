/*
 * Reports whether the machine currently appears to have internet connectivity.
 */
namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal interface IInternetConnectivityProbe
{
    bool HasInternetConnection();
}
