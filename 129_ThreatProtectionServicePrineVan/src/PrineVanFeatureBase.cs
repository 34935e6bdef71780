using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtectionService.PrineVan.Exceptions;
using PrineVanSDK = PrineVan;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Life cycle of one engine feature: Initialize enables it on the engine, Start/Stop run it with its settings,
/// Shutdown disables it. The state key follows the life cycle.
/// </summary>
public abstract class PrineVanFeatureBase<TFeature, TSettings> : IPrineVanFeature<TSettings>, IPrineVanFeature
    where TFeature : class
{
    private readonly IPrineVanManager _manager;
    private readonly ILogger _log;
    private readonly IStateRegistry _stateRegistry;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly SemaphoreSlim _lock = new(1, 1);
    private TFeature? _feature;

    protected PrineVanFeatureBase(IPrineVanManager manager, ILogger log, IStateRegistry stateRegistry,
        IDeveloperAnalytics developerAnalytics)
    {
        _manager = manager;
        _log = log;
        _stateRegistry = stateRegistry;
        _developerAnalytics = developerAnalytics;
    }

    protected abstract string StateKey { get; }

    public bool IsInitialized => _feature is not null;

    public bool IsRunning { get; private set; }

    protected TSettings? Settings { get; private set; }

    protected abstract Task<string> GetVersion(PrineVanSDK.Version guardian);
    protected abstract Task<TFeature> OnInitialize(PrineVanSDK.PrineVan guardian);
    protected abstract Task OnDisable(TFeature feature);
    protected abstract Task OnStart(TFeature feature, TSettings settings);
    protected abstract Task OnStop(TFeature feature);
    protected abstract Task OnSettingsChanged(TFeature feature, TSettings settings);

    public Task<string> GetVersion(CancellationToken ct) => GetVersion(_manager.Version);

    public async Task Initialize(CancellationToken ct)
    {
        await _lock.WaitAsync(ct);
        try
        {
            await InitializeCore();
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task Start(TSettings settings, CancellationToken ct)
    {
        await _lock.WaitAsync(ct);
        try
        {
            var feature = await InitializeCore();
            Settings = settings;
            if (IsRunning)
            {
                await OnSettingsChanged(feature, settings);
                return;
            }

            await OnStart(feature, settings);
            IsRunning = true;
            SetState("Running");
        }
        catch (System.Exception ex)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent($"{StateKey} start failed: {ex.Message}", LogLevel.Error);
            SetState("Failed");
            throw;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task Stop(CancellationToken ct)
    {
        await _lock.WaitAsync(ct);
        try
        {
            await StopCore();
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task Configure(TSettings settings, CancellationToken ct)
    {
        await _lock.WaitAsync(ct);
        try
        {
            Settings = settings;
            if (IsRunning && _feature is not null)
            {
                await OnSettingsChanged(_feature, settings);
            }
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task Shutdown()
    {
        await _lock.WaitAsync();
        try
        {
            await StopCore();
            if (_feature is not null)
            {
                await OnDisable(_feature);
                _feature = null;
                SetState("Disabled");
            }
        }
        finally
        {
            _lock.Release();
        }
    }

    protected TFeature GetFeatureOrThrow() =>
        _feature ?? throw new PrineVanException($"{StateKey} is not initialized");

    private async Task<TFeature> InitializeCore()
    {
        if (_feature is null)
        {
            _log.LogInformation("Initializing {Feature}", StateKey);
            _feature = await OnInitialize(_manager.Guardian);
            SetState("Initialized");
        }

        return _feature;
    }

    private async Task StopCore()
    {
        if (IsRunning && _feature is not null)
        {
            await OnStop(_feature);
            IsRunning = false;
            SetState("Stopped");
        }
    }

    private void SetState(string state) => _stateRegistry.Set(StateKey, state);
}
