/*
 * Abstracts getting an instance of T and later disposing it.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

public interface IInstanceLocator<out T>
{
    T GetInstance();

    void DisposeInstance();
}
