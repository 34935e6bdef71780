/*
 * Owns unmanaged memory given as a pointer and element count, and frees it with
 * Marshal.FreeHGlobal on Dispose or else from the finalizer, so the pointer must be memory that
 * FreeHGlobal can release. Disposal zeroes the pointer and length, so a later Copy returns an
 * empty array. NativeLongArray copies the block into a new managed long array.
 */
using System.Runtime.InteropServices;

namespace BrareVan.Drivers.NDivert.Models;

public abstract class NativeArray<T> : IDisposable
{
    protected IntPtr _pointer;
    protected int _length;

    protected NativeArray(IntPtr pointer, int length)
    {
        _pointer = pointer;
        _length = length;
    }

    protected virtual void Dispose(bool disposing)
    {
        Marshal.FreeHGlobal(_pointer);
        _pointer = IntPtr.Zero;
        _length = 0;
    }

    ~NativeArray() => Dispose(false);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

public class NativeLongArray : NativeArray<long>
{
    public NativeLongArray(IntPtr pointer, int length)
        : base(pointer, length)
    {
    }

    public long[] Copy()
    {
        if (_pointer == IntPtr.Zero || _length == 0)
        {
            return Array.Empty<long>();
        }

        var result = new long[_length];
        Marshal.Copy(_pointer, result, 0, _length);
        return result;
    }
}
