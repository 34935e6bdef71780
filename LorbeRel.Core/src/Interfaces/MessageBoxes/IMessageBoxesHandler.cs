namespace LorbeRel.Core.Interfaces.MessageBoxes;

public interface IMessageBoxesHandler
{
    Task ShowOkDialog(string title, string message, string buttonText);

    Task<bool> ShowYesNoDialog(string title, string message, string yesText, string noText,
        bool isLargeDialog = false, bool showCloseButton = false, string tag = "", string? learnMoreUrl = null);

    Task<bool?> ShowYesCancelDialog(string title, string message, string yesText, string cancelText, string? tag = null);
}
