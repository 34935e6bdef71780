/*
 * Exposes a dialog's typed result; covariance lets a dialog be used as one with a base result
 * type.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

public interface IDialog<out TResult>
{
    TResult Result { get; }
}
