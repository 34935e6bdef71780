using System;
using System.Threading.Tasks;
using BrareVan.CalroRio.Models;
using BrareVan.CalroRio.State;
using BrareVan.CalroRio.Win32;
using Microsoft.Extensions.Logging;
using uniffi.quench;
using Windows.Win32.Foundation;

namespace BrareVan.CalroRio.AdapterSetup;

/// <summary>
/// Opens the named virtual adapter through the native quench library, sets it up and connects the
/// tunnel; the adapter's state callbacks come back as StateChanged and ErrorOccurred.
/// </summary>
internal sealed class CalroRioConnector : ICalroRioConnector
{
    private readonly CalroRioStateObserver _observer;
    private readonly IInterfaceSetupManager _interfaceSetupManager;
    private readonly IPInvoke _pInvoke;
    private Vnic? _vnic;
    private uint? _interfaceIndex;

    public CalroRioConnector(IInterfaceSetupManager interfaceSetupManager, IPInvoke pInvoke, ILoggerFactory loggerFactory)
    {
        _interfaceSetupManager = interfaceSetupManager;
        _pInvoke = pInvoke;
        _observer = new CalroRioStateObserver(loggerFactory.CreateLogger<CalroRioStateObserver>());
    }

    public event EventHandler<CalroRioStateChangedEventArgs>? StateChanged
    {
        add => _observer.StateChanged += value;
        remove => _observer.StateChanged -= value;
    }

    public event EventHandler<CalroRioErrorOccurredEventArgs>? ErrorOccurred
    {
        add => _observer.ErrorOccurred += value;
        remove => _observer.ErrorOccurred -= value;
    }

    public async Task Connect(WhisperConnectionRequest request)
    {
        var options = new VnicOptions();
        options.UsePlatformVerifier();
        _vnic = Vnic.FromName(request.AdapterName, _observer, options);

        VnicInfo info = _vnic.Info();
        WIN32_ERROR error = _pInvoke.ConvertInterfaceLuidToIndex(info.luid, out uint interfaceIndex);
        if (error != WIN32_ERROR.NO_ERROR)
        {
            throw new InvalidOperationException($"Adapter {request.AdapterName} has no interface index: {error}");
        }

        _interfaceIndex = interfaceIndex;
        await _interfaceSetupManager.Configure(interfaceIndex, request).ConfigureAwait(false);
        Vnic vnic = _vnic;
        await Task.Run(() => vnic.Connect(request.Config, new Credentials(request.UserName, request.Password))).ConfigureAwait(false);
    }

    public void DisconnectFromVpnServer()
    {
        _vnic?.Disconnect();
    }

    public async Task ClearRoutesAndVnic()
    {
        if (_interfaceIndex is { } interfaceIndex)
        {
            await _interfaceSetupManager.Clear(interfaceIndex).ConfigureAwait(false);
            _interfaceIndex = null;
        }

        _vnic?.Dispose();
        _vnic = null;
    }
}
