/*
 * Contract that asynchronously activates an overlay with a screen object, or deactivates it.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IOverlay
{
    Task Activate(object screen);
    Task Deactivate();
}
