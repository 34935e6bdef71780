/*
 * Contract for starting, stopping and querying a DNS request trace listener.
 */
namespace LorbeRel.Service.TPLiteDnsRequestTracer
{
    public interface IBlockedDnsRequestTraceListener
    {
        void Start(string[] dnsAddresses);
        void Stop();
        bool IsRunning();
    }
}
