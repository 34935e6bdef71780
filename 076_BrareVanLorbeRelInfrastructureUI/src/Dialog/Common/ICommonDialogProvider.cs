/*
 * Contract for showing a dialog described by ICommonDialogOptions, returning a Task.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public interface ICommonDialogProvider
{
    Task Show(ICommonDialogOptions dialogOptions);
}
