/*
 * Declares a one-flag record implementing IQueryRequest<bool>. Two instances with equal OldPipes
 * compare equal.
 */
using BrareVan.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events
{
    public record ThreatProtectionWebProtectionStartPendingRestart(bool OldPipes) : IQueryRequest<bool>;
}
