using Windows.Win32;
using Windows.Win32.Foundation;

namespace BrareVan.Liberation.Network.Firewall.WFP;

public class WFPException : FirewallException
{
    public WFPException(string message) : base(message) { }

    public uint Status { get; }

    /// <summary>
    /// Status keeps the raw code; HResult gets the normalised one.
    /// </summary>
    public WFPException(string method, uint status) :
        base($"WFP function {method} returned status 0x{status:X8}")
    {
        Status = status;

        // A plain Win32 error code is converted to an HRESULT; anything else is taken as an HRESULT already
        HResult = status > 0 && status <= ushort.MaxValue
            ? PInvoke.HRESULT_FROM_WIN32((WIN32_ERROR)status).Value
            : ((HRESULT)status).Value;
    }
}
