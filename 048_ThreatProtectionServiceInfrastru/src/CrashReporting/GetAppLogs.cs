/*
 * Empty request type for the pipe query whose answer is the app's logs.
 */
using BrareVan.Communication.Pipes.PubSub;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

internal readonly record struct GetAppLogs : IQueryRequest<string>;
