/*
 * Immutable result that pairs a confirmation dialog's outcome with the state of its checkbox. Both
 * values are fixed at construction.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public sealed class ConfirmationDialogWithCheckBoxResult
{
    public ConfirmationDialogWithCheckBoxResult(ConfirmationDialogResult result, bool checkboxChecked)
    {
        Result = result;
        CheckboxChecked = checkboxChecked;
    }
    public ConfirmationDialogResult Result { get; }
    public bool CheckboxChecked { get; }
}
