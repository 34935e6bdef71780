namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

/// <summary>
/// Options of a common dialog; the dialog provider picks the dialog by the options' type.
/// </summary>
public interface ICommonDialogOptions;
