/*
 * Membership test that reports whether a given view object is present.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IViewsCollection
{
    bool Contains(object view);
}
