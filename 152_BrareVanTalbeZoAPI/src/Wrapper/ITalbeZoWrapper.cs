/*
 * Contract for starting with string arguments, stopping, and checking started state.
 */
namespace BrareVan.TalbeZo.API.Wrapper
{
    public interface ITalbeZoWrapper
    {
        void Start(params string[] args);

        void Stop();

        bool isStarted();
    }
}
