/*
 * Converts each firewall failure into a service-level error and logs it as an error report, one
 * entry per input exception. Failures from the WFP layer and from Windows Firewall are wrapped in
 * matching core error types that keep their additional content. Any other failure goes through the
 * optional caller factory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Network.Firewall;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;

namespace LorbeRel.Service;

internal static class FirewallExceptionsReporter
{
    public const string ExceptionReasonWfp = "due to WFP exception";
    public const string ExceptionReasonWinFw = "due to WinFW exception";
    public const string ExceptionReasonUnknown = "due to unknown exception";
    public const string ExceptionReasonUnexpected = "due to unexpected exception";

    public static async Task Report(ILogger logger, string baseMessage,
        IEnumerable<Exception> firewallExceptions, Func<string, Exception, Exception>? createUnknownException = null)
    {
        foreach (var e in firewallExceptions)
        {
            Exception exception;
            string message;

            if (e is BrareVan.Liberation.Network.Firewall.WFP.WFPException wfpException)
            {
                message = $"{baseMessage} {ExceptionReasonWfp}";
                exception = new LorbeRel.Core.Errors.WFPException(wfpException.Message, wfpException,
                    wfpException.AdditionalContent);
            }
            else if (e is BrareVan.Liberation.Network.Firewall.WindowsFirewallException winFwException)
            {
                message = $"{baseMessage} {ExceptionReasonWinFw}";
                exception = new LorbeRel.Core.Errors.WindowsFirewallException(winFwException.Message,
                    winFwException, winFwException.AdditionalContent);
            }
            else
            {
                message = $"{baseMessage} {ExceptionReasonUnknown}";
                // If the factory is absent or returns null, this falls back to a meshnet error
                // typed FailedToDisableFirewall. The factory receives baseMessage without the
                // reason suffix.
                exception = createUnknownException?.Invoke(baseMessage, e) ?? new MeshnetException(
                    MeshnetExceptionType.FailedToDisableFirewall, baseMessage, e);
            }

            logger.LogErrorReport(exception.StampStackTrace(), message);
        }

        // No asynchronous work happens, so the method completes synchronously while still
        // returning a Task.
        await Task.CompletedTask;
    }
}
