/*
 * Lifecycle contract with a single start and a single stop call.
 */
namespace UpdaterWindowsService.Interfaces
{
    public interface IMelranexUpdateManager
    {
        void Start();
        void Stop();
    }
}
