/*
 * Builds map pins from cached servers, one per city, and keeps their connection states in step
 * with VPN notifications. The constructor subscribes two handlers. A server update rebuilds the
 * pins, stores them in _pins and raises PinsStatesChanged with the whole array. A connection
 * change adjusts the stored pins and raises PinStateChanged for each pin it touches. GetPins
 * builds a fresh array on each call without storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Map.Controls.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Map.Services;

internal class PinsService : IPinsService
{
    private readonly ICachedServers _cachedServers;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public PinsService(ICachedServers cachedServers,
        IVpnConnectionStateService vpnConnectionStateService,
        IEventFacade eventFacade,
        ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
    {
        _cachedServers = cachedServers;
        _vpnConnectionStateService = vpnConnectionStateService;
        _locationNameTranslator = locationNameTranslator;
        _connectionFeatureConfig = connectionFeatureConfig;

        eventFacade.Subscribe<UpdateServers>(HandleUpdateServers);
        eventFacade.Subscribe<VpnConnectionStateChanged>(HandleVpnConnectionStateChanged);
    }

    public event EventHandler<PinModel[]> PinsStatesChanged;
    public event EventHandler<PinStateChangedEventArgs> PinStateChanged;

    /// <summary>
    /// Read on every call, so a changed setting applies to the next ApplyDisplayNames without
    /// rebuilding the service.
    /// </summary>
    private bool IsLocationNameTranslationEnabled => _connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    private async Task HandleVpnConnectionStateChanged(VpnConnectionStateChanged notification, CancellationToken token)
    {
        // With no pins stored yet, the server update path runs first so the state change below has
        // pins to act on.
        if (_pins.Length == 0)
        {
            await HandleUpdateServers(new UpdateServers(), token);
        }

        // Pins still connected or connecting for a city other than the active server's are reset,
        // and SetState(Off) maps to Disconnected. With no active server the right side is null, so
        // every such pin is reset.
        _pins
            .Where(p => p.State is PinState.Connected or PinState.Connecting && p.CityId != notification.State.ActiveServer?.MetaData.CityId)
            .ForEach(p =>
            {
                p.SetState(VpnState.Off);
                PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(p));
            });

        // Only the first pin for the active city gets the new state. With no active server the
        // null comparison matches none.
        var connectedCityPin = _pins.FirstOrDefault(p => p.CityId == notification.State.ActiveServer?.MetaData.CityId);
        if (connectedCityPin != null)
        {
            connectedCityPin.SetState(notification.State.State);
            PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(connectedCityPin));
        }
    }

    private async Task HandleUpdateServers(UpdateServers notification, CancellationToken token)
    {
        var pins = await CreatePinsFromCountries();
        _pins = pins;
        PinsStatesChanged?.Invoke(this, pins);
    }

    /// <summary>
    /// Empty until the first server update or connection change fills it.
    /// </summary>
    private PinModel[] _pins = [];

    public async Task<PinModel[]> GetPins()
    {
        return await CreatePinsFromCountries();
    }

    public void ApplyDisplayNames(IEnumerable<PinModel> pins)
    {
        // With translation disabled, pins keep the untranslated "City, Country" name set by the
        // PinModel constructor.
        if (!IsLocationNameTranslationEnabled)
        {
            return;
        }

        foreach (var pin in pins)
        {
            pin.ApplyDisplayName(_locationNameTranslator);
        }
    }

    private void UpdatePinsStates(List<PinModel> pins)
    {
        foreach (var pin in pins)
        {
            // The country test applies only to country pins, so a city pin stays disconnected
            // unless its own city is active.
            var isCurrentCountry = !pin.IsCity && _vpnConnectionStateService.IsActiveInCountry(pin.CountryId);
            var isCurrentCity = _vpnConnectionStateService.IsActiveInCity(pin.CityId);

            if (isCurrentCountry || isCurrentCity)
            {
                pin.SetState(_vpnConnectionStateService.VpnState);
            }
            else
            {
                // Set directly rather than through SetState, so PinVpnState keeps its previous
                // value.
                pin.State = PinState.Disconnected;
            }
        }
    }

    private async Task<PinModel[]> CreatePinsFromCountries()
    {
        var pins = new List<PinModel>();
        var countryServers = (await _cachedServers.Servers()).ToLookup(s => s.MetaData.CountryId);
        foreach (var servers in countryServers)
        {
            var serversByCities = servers.ToLookup(s => s.MetaData.CityId);
            // A country whose servers span two cities gets two city pins. A country with one city
            // gets a single country pin, since IsCity takes this flag.
            var hasMultipleCities = serversByCities.Count > 1;
            foreach (var serversByCity in serversByCities)
            {
                // Names and ids come from the first server of the group; lookup groups are never
                // empty.
                var anyServer = serversByCity.First();

                pins.Add(new PinModel(anyServer.MetaData,
                    hasMultipleCities,
                    ApproximateCenterLocation(serversByCity.ToArray())));
            }
        }

        // States are set before names, and both before the array is returned or stored.
        UpdatePinsStates(pins);
        ApplyDisplayNames(pins);

        return pins.ToArray();
    }

    private static Coordinates ApproximateCenterLocation(IReadOnlyCollection<ServerDescription> servers)
    {
        // Plain mean of the servers' coordinates; for example, latitudes 10 and 20 give 15.
        var latitude = servers.Average(server => server.MetaData.Coordinates.Latitude);
        var longitude = servers.Average(server => server.MetaData.Coordinates.Longitude);

        return new Coordinates(latitude, longitude);
    }
}

/// <summary>
/// Carries the single pin whose state HandleVpnConnectionStateChanged has just changed.
/// </summary>
internal class PinStateChangedEventArgs : EventArgs
{
    public PinStateChangedEventArgs(PinModel pinModel)
    {
        PinModel = pinModel;
    }

    public PinModel PinModel { get; }
}
