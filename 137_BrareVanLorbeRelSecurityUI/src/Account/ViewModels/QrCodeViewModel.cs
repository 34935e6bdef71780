/*
 * Dialog screen for the QR code, shown as a modal by CrossSellVpnApplicationViewModel. Its only
 * command closes it through Caliburn.Micro's TryCloseAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;
public class QrCodeViewModel : Screen
{
    public QrCodeViewModel(ICommandFactory commandFactory)
    {
        CloseCommand = commandFactory.Create(nameof(CloseCommand), Close);
    }

    public IAsyncRelayCommand CloseCommand { get; }

    private async Task Close(CancellationToken token)
    {
        await TryCloseAsync();
    }
}
