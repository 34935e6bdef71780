using System.Runtime.InteropServices;

namespace BrareVan.Liberation.NDivert.DriverManagement;

/// <summary>
/// An acquired NDivert driver handle. Disposing it hands the handle back through the release
/// action given by the acquirer.
/// </summary>
internal sealed class DriverSafeHandle : SafeHandle
{
    private readonly Action<DriverSafeHandle> _release;

    public DriverSafeHandle(nint handle, Action<DriverSafeHandle> release)
        : base(IntPtr.Zero, ownsHandle: true)
    {
        _release = release;
        SetHandle(handle);
    }

    public override bool IsInvalid => handle == IntPtr.Zero;

    protected override bool ReleaseHandle()
    {
        _release(this);
        return true;
    }
}
