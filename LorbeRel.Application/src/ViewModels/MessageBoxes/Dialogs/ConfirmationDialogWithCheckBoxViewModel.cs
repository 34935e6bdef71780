using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

/// <summary>
/// A confirmation with a check box (e.g. "don't ask again"); the caller reads CheckboxChecked after it closes.
/// </summary>
public class ConfirmationDialogWithCheckBoxViewModel(DialogPropertiesWithCheckBox properties)
    : ConfirmationDialogViewModel(
        properties.Title ?? string.Empty,
        properties.Message ?? string.Empty,
        properties.YesButton.Content,
        properties.NoButton.Content,
        properties.CancelButton.Content,
        properties.IsLarge)
{
    private bool _checkboxChecked;

    public string CheckBoxText { get; } = properties.CheckBoxText ?? string.Empty;

    public bool CheckboxChecked
    {
        get => _checkboxChecked;
        set => Set(ref _checkboxChecked, value);
    }
}
