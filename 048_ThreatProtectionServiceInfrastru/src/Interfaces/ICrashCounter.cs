/*
 * Contract for registering an exception and getting its recent occurrence count.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces;
public interface ICrashCounter
{
    int RegisterException(Exception ex);
}
