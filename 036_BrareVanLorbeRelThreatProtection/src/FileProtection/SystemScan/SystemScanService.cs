using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// Starts and stops the TP service's full system scan and follows the scan status the service
/// publishes under tp.FileProtection.SystemScan.
/// </summary>
internal sealed class SystemScanService : PropertyChangedBase, ISystemScanService, IDisposable
{
    private const string StatusKey = "tp.FileProtection.SystemScan";

    private readonly IStateRegistry _stateRegistry;
    private readonly IFileProtectionApi _api;
    private readonly IDisposable _statesEventsBag;

    public SystemScanState State { get; private set; }
    public SystemScanMessage Message { get; private set; }
    public ulong ScannedFilesCount { get; private set; }
    public bool IsStarting { get; private set; }

    public SystemScanService(IStateRegistry stateRegistry, IFileProtectionApi api)
    {
        _stateRegistry = stateRegistry;
        _api = api;
        _statesEventsBag = stateRegistry.AutoSubscribe(this);
        Update();
    }

    public async Task<bool> Start()
    {
        SetStarting(true);
        try
        {
            return await _api.StartFullSystemScan().ConfigureAwait(false);
        }
        finally
        {
            SetStarting(false);
        }
    }

    public Task Stop() => _api.StopFullSystemScan();

    public void Dispose() => _statesEventsBag.Dispose();

    [StateEvent(StatusKey)]
    private Task OnScanStatusChanged(string key)
    {
        Update();
        return Task.CompletedTask;
    }

    private void Update()
    {
        if (!SystemScanStatus.TryParse(_stateRegistry.Get(StatusKey), out var status))
        {
            return;
        }

        State = status.State;
        ScannedFilesCount = status.FilesScanned;
        Message = status.FilesScanned > 0 ? SystemScanMessage.FilesScanned : SystemScanMessage.CheckingForMalware;
        NotifyOfPropertyChange(string.Empty);
    }

    private void SetStarting(bool value)
    {
        IsStarting = value;
        NotifyOfPropertyChange(nameof(IsStarting));
    }
}
