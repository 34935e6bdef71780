/*
 * Holds the current DERP server addresses in memory, replaced as a whole by SetDerpServers and
 * reset to an empty array by CleanDerpServers.
 */
using System.Linq;
using System.Net;

namespace LorbeRel.Service.Meshnet
{
    public class DerpServersRepository : IDerpServersRepository
    {
        private IPAddress[] _derpServers = [];

        public void SetDerpServers(IPAddress[] derpServers)
        {
            // Stores the caller's array itself, so GetAll returns that same instance.
            _derpServers = derpServers;
        }

        public IPAddress[] GetAll()
        {
            return _derpServers;
        }

        public IPAddress[] Get(int count)
        {
            // Take stops early, so a count of 5 with 3 stored servers returns 3, and a count of
            // zero or less returns an empty array.
            return _derpServers.Take(count).ToArray();
        }

        public void CleanDerpServers()
        {
            _derpServers = [];
        }
    }
}
