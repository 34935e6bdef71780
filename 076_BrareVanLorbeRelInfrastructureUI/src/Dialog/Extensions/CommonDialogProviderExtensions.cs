/*
 * Shortcuts that build the matching common-dialog options record from plain arguments and pass it
 * to Show, returning that task unchanged.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;

public static class CommonDialogProviderExtensions
{
    public static Task ShowNotSubscribed(
        this ICommonDialogProvider commonDialogProvider,
        string fromReference,
        string email)
    {
        return commonDialogProvider.Show(new NotSubscribedDialogOptions(
            FromReference: fromReference,
            Email: email));
    }

    public static Task ShowNeverSubscribed(
        this ICommonDialogProvider commonDialogProvider,
        string fromReference)
    {
        return commonDialogProvider.Show(new NeverSubscribedDialogOptions(
            FromReference: fromReference));
    }
}
