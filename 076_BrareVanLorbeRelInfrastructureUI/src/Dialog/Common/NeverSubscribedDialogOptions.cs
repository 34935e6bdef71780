/*
 * Common-dialog options record holding only a FromReference string.
 */
namespace  BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public sealed record NeverSubscribedDialogOptions(
    string FromReference) : ICommonDialogOptions;
