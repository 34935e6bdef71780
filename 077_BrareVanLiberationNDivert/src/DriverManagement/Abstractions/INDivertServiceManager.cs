/*
 * Declares service start, stop and a started check.
 */
namespace BrareVan.Liberation.NDivert.DriverManagement.Abstractions
{
    internal interface INDivertServiceManager
    {
        bool IsServiceStarted();
        void StartService();
        void StopService();
    }
}
