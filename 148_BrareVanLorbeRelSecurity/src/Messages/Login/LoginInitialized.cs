/*
 * Payload-free in-process record; in AuthAnalyticsHandler it marks the attempt started and raises
 * its count.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public record LoginInitialized : IBaseEvent;
