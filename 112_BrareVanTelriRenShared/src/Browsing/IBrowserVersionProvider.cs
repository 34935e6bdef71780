using System;

namespace BrareVan.TelriRen.Shared.Browsing;

public interface IBrowserVersionProvider
{
    Version GetChromeVersion();

    Version GetFirefoxVersion();

    Version GetEdgeVersion();
}
