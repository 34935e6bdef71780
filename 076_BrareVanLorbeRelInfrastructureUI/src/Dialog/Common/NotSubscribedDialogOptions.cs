/*
 * Common-dialog options record holding a FromReference and an email.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public sealed record NotSubscribedDialogOptions(
    string FromReference,
    string Email) : ICommonDialogOptions;
