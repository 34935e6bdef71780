/*
 * Payload-free in-process event; in AuthAnalyticsHandler it raises the attempt count and publishes
 * an attempt event.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record LoginFlowBrowserOpened : IBaseEvent;
