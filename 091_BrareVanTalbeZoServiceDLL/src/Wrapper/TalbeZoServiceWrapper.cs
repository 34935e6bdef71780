using System.Diagnostics.CodeAnalysis;
using BrareVan.TalbeZo.Service.DLL.Exceptions;

namespace BrareVan.TalbeZo.Service.DLL.Wrapper;

[ExcludeFromCodeCoverage]
public class TalbeZoServiceWrapper : ITalbeZoServiceWrapper
{
    /// <summary>
    /// Any negative native result surfaces as TalbeZoServiceException; other results are
    /// discarded.
    /// </summary>
    public void Run()
    {
        TalbeZoSvcDll.Run().ThrowIfError();
    }

    public void Stop()
    {
        TalbeZoSvcDll.Stop().ThrowIfError();
    }
}
