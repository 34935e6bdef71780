using System;
using System.Threading.Tasks;
using BrareVan.CalroRio.Models;
using BrareVan.CalroRio.State;

namespace BrareVan.CalroRio;

public interface ICalroRioConnector
{
    event EventHandler<CalroRioStateChangedEventArgs>? StateChanged;

    event EventHandler<CalroRioErrorOccurredEventArgs>? ErrorOccurred;

    Task Connect(WhisperConnectionRequest request);

    void DisconnectFromVpnServer();

    Task ClearRoutesAndVnic();
}
