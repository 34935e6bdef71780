/*
 * Exposes the child objects of a navigation container as a sequence.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public interface INavigationContainer
{
    IEnumerable<object> GetChildren();
}
