/*
 * Recycles WinDivert buffers under the shared Gil.Locker: New pops a parked buffer or allocates
 * one, and Park returns a buffer to the stack. Once more than 128 buffers are parked, the next
 * call to New disposes and discards all of them before allocating.
 */
using MelranexDivertSharp;

namespace BrareVan.Nat.Utilities;

public class PacketPool
{
    private readonly Stack<MelranexDivert.WinDivertBuffer> _buffers = new(128);

    public MelranexDivert.WinDivertBuffer New()
    {
        lock (Gil.Locker)
        {
            if (_buffers.Count > 128)
            {
                foreach (var buffer in _buffers)
                {
                    buffer.Dispose();
                }

                _buffers.Clear();
            }

            return _buffers.Count == 0 ? new MelranexDivert.WinDivertBuffer() : _buffers.Pop();
        }
    }

    public void Park(MelranexDivert.WinDivertBuffer winDivertBuffer)
    {
        lock (Gil.Locker)
        {
            _buffers.Push(winDivertBuffer);
        }
    }
}
