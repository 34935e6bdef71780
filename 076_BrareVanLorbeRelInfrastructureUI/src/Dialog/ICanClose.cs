/*
 * Asynchronous yes-or-no check, given DialogArgs, on whether closing may proceed.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface ICanClose
{
    Task<bool> CanClose(DialogArgs args);
}
