/*
 * Carries one queried domain name through the blocked-domain channel.
 */
namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public readonly record struct DomainName(string Domain);
