/*
 * Dialog settings plus a checkbox label, which defaults to empty.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogPropertiesWithCheckBox : DialogProperties
{
    public string? CheckBoxText { get; set; } = string.Empty;
}
