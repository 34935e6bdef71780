using System.Threading;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.Shell;

/// <summary>
/// The prompts before the app closes (true when the user chooses to quit) and the "Closing" screen
/// shown while it closes.
/// </summary>
public class StayConnectedToVpnPromptService(IMessageBoxesHandler messageBoxes, INavigator navigator, IDispatcher dispatcher)
    : IStayConnectedToVpnPromptService
{
    public Task<bool> ShowStayConnectedToVpnDialog() =>
        Confirm(TranslationKeys.StayConnectedToVpnTitle, TranslationKeys.StayConnectedToVpnMessage, "stay_connected_to_vpn");

    public Task<bool> ConfirmCloseDuringSystemScan(bool isVpnConnected) =>
        Confirm(TranslationKeys.CloseDuringSystemScanTitle,
            isVpnConnected ? TranslationKeys.CloseDuringSystemScanVpnMessage : TranslationKeys.CloseDuringSystemScanMessage,
            "close_during_system_scan");

    public Task NavigateToClose() =>
        dispatcher.InvokeAsync(() => navigator.Navigate("Closing", CancellationToken.None), CancellationToken.None);

    private Task<bool> Confirm(TranslationKeys title, TranslationKeys message, string tag) =>
        messageBoxes.ShowYesNoDialog(title.GetEnumValue(), message.GetEnumValue(), TranslationKeys.QuitButton.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue(), tag: tag);
}
