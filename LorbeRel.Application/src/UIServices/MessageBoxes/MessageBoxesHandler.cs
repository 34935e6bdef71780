using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using RalsaFen.Controls.Controls.TitleBar;

namespace LorbeRel.Application.UIServices.MessageBoxes;

/// <summary> The modules' plain message boxes, shown through the shell's dialog provider. </summary>
public class MessageBoxesHandler(IDialogProvider dialogs) : IMessageBoxesHandler
{
    public Task ShowOkDialog(string title, string message, string buttonText) =>
        dialogs.ShowMessageBox(new DialogProperties { Title = title, Message = message, YesButton = new DialogButton(buttonText) });

    public async Task<bool> ShowYesNoDialog(string title, string message, string yesText, string noText,
        bool isLargeDialog = false, bool showCloseButton = false, string tag = "", string? learnMoreUrl = null) =>
        await dialogs.ShowMessageBox(new DialogProperties
        {
            Title = title,
            Message = message,
            YesButton = new DialogButton(yesText),
            NoButton = new DialogButton(noText),
            IsLarge = isLargeDialog,
            AnalyticsName = tag,
            TitleBarButtonsLayoutType = showCloseButton ? TitleBarButtonsLayout.Close : null,
        }) == ConfirmationDialogResult.Accept;

    public async Task<bool?> ShowYesCancelDialog(string title, string message, string yesText, string cancelText, string? tag = null) =>
        (await dialogs.ShowMessageBox(new DialogProperties
        {
            Title = title,
            Message = message,
            YesButton = new DialogButton(yesText),
            CancelButton = new DialogButton(cancelText),
            AnalyticsName = tag,
        })).Result;
}
