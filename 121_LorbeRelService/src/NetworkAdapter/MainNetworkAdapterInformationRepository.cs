/*
 * Caches the main network adapter information for five seconds, refreshing it from
 * INetworkAdapterInformationService. Checking and refreshing both happen under one lock, so
 * concurrent callers queue behind a single query.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;

namespace LorbeRel.Service.NetworkAdapter;

public class MainNetworkAdapterInformationRepository : IMainNetworkAdapterInformationRepository
{
    private readonly INetworkAdapterInformationService _networkAdapterInformationService;
    private readonly object _lock;
    private DateTime _lastUpdated;
    private NetworkAdapterInformation? _mainAdapterInformationCache;

    public MainNetworkAdapterInformationRepository(INetworkAdapterInformationService networkAdapterInformationService)
    {
        _networkAdapterInformationService = networkAdapterInformationService;
        _lock = new object();
        // The cache starts null, so the first call still queries the service even though this
        // timestamp is fresh.
        _lastUpdated = DateTime.UtcNow;
    }

    public NetworkAdapterInformation? GetAndUpdateMainNetworkAdapterInformation()
    {
        lock (_lock)
        {
            // Example: a value stored at 10:00:00 is returned up to and including 10:00:05 (>=
            // makes the bound inclusive); at 10:00:05.1 it is refreshed. A null result is never
            // served from cache, so every call re-queries until the service returns a value.
            if (_mainAdapterInformationCache != null && _lastUpdated.AddSeconds(5) >= DateTime.UtcNow)
            {
                return _mainAdapterInformationCache;
            }

            _mainAdapterInformationCache = _networkAdapterInformationService.GetMainNetworkAdapterInformation();
            _lastUpdated = DateTime.UtcNow;

            return _mainAdapterInformationCache;
        }
    }
}
