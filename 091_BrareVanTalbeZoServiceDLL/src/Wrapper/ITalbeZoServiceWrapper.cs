namespace BrareVan.TalbeZo.Service.DLL.Wrapper;

/// <summary>
///     Wrapper interface for the TalbeZo Service DLL
/// </summary>
public interface ITalbeZoServiceWrapper
{
    /// <summary>
    ///     Create DNS configurator and runs DNS configuration
    /// </summary>
    void Run();

    /// <summary>
    ///     Stops DNS configuration
    /// </summary>
    void Stop();
}
