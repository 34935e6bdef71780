/*
 * Command variants nested in WgCmd: Get holds no data, while Set carries a WgDevice.
 */
namespace BrareVan.LibTelio.Entities;

public abstract record WgCmd
{
    public record Get : WgCmd;

    public record Set(WgDevice Device) : WgCmd;
}
