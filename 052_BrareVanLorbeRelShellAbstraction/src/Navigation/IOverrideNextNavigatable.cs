/*
 * Supplies an object through GetNext; the result may be null.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public interface IOverrideNextNavigatable
{
    object? GetNext();
}
