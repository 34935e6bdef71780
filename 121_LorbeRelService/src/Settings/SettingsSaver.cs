/*
 * Writes settings files on request. After startup initialization it subscribes to SettingChanged
 * events and hands each event's keys and path to ISettingsFileWriter. Write failures are caught,
 * wrapped in SettingsSaveException and logged rather than rethrown. Dispose removes the
 * subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Service.Settings;
public class SettingsSaver : IAfterInit, IDisposable
{
    /// <summary>
    /// Held only as a reference; no member of this class uses it.
    /// </summary>
    readonly SettingsFileWriterListener _;
    private readonly ISettingsFileWriter _settingsFileWriter;
    private readonly IEventTarget _eventTarget;
    private readonly ILogger<SettingsSaver> _logger;

    public SettingsSaver(
        ISettingsFileWriter settingsFileWriter,
        SettingsFileWriterListener listener,
        IEventTarget eventTarget,
        ILogger<SettingsSaver> logger)
    {
        this._ = listener;
        _settingsFileWriter = settingsFileWriter;
        _eventTarget = eventTarget;
        _logger = logger;
    }

    public Task OnAfterInit()
    {
        // Because the subscription is made here rather than in the constructor, events raised
        // before OnAfterInit runs are not handled by this instance.
        _eventTarget.Subscribe<SettingChanged>(OnSettingsChangeRequested);
        return Task.CompletedTask;
    }

    private Task OnSettingsChangeRequested(SettingChanged arg, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Writing {@Keys} to {Path}", arg.Keys, arg.Path);
            // Runs synchronously on the event's thread; the returned Task is already completed.
            _settingsFileWriter.Write(arg.Keys, arg.Path);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(new SettingsSaveException(exception), "Could not write to {Path}", arg.Path);
        }

        return Task.CompletedTask;
    }

    public void Dispose() => _eventTarget.Unsubscribe<SettingChanged>(OnSettingsChangeRequested);
}
