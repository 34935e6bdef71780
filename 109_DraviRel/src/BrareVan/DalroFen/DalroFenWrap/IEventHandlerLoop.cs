/*
 * Declares a loop that can be started and stopped; the module registers
 * SingleThreadEventHandlerLoop for it.
 */
namespace BrareVan.DalroFen.DalroFenWrap
{
    internal interface IEventHandlerLoop
    {
        void Start();
        void Stop();
    }
}
