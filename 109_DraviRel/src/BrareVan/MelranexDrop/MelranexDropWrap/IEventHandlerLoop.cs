/*
 * Contract for an event-handling loop that is started and stopped explicitly.
 */
#nullable enable

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    internal interface IEventHandlerLoop
    {
        void Start();
        void Stop();
    }
}
