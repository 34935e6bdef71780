namespace BrareVan.LorbeRel.Vpn.Helpers;

using global::LorbeRel.Core.Models.UiStates;

/// <summary>
/// Adjusts connect parameters before connecting.
/// </summary>
internal interface IUiConnectParametersHelper
{
    /// <summary>
    /// Handles change of connect type if the direct server was selected and is now expired
    /// </summary>
    void ChangeConnectionIntoStandardIfExpiredDirectServer(UiConnectParameters uiConnectParameters);
}
