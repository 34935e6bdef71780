/*
 * Turns each firewall exception in a sequence into an error report. Library WFP and Windows
 * Firewall exceptions are rewrapped as the matching LorbeRel.Core error types, which keep their
 * message and AdditionalContent and nest the original as the inner exception. Any other exception
 * goes through a factory that the caller supplies. Each wrapped exception is then logged with the
 * base message plus a reason suffix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

/// <summary>
/// Reports firewall exceptions to Error Drain.
/// </summary>
public static class FirewallExceptionsReporter
{
    /// <summary>
    /// These reason suffixes are appended after one space to the caller's base message, so "Could
    /// not add rule" becomes "Could not add rule due to WFP exception".
    /// </summary>
    public const string ExceptionReasonWfp = "due to WFP exception";
    public const string ExceptionReasonWinFw = "due to WinFW exception";
    public const string ExceptionReasonUnknown = "due to unknown exception";
    public const string ExceptionReasonUnexpected = "due to unexpected exception";

    public static async Task Report(
        ILogger logger,
        string baseMessage,
        IEnumerable<Exception> firewallExceptions,
        Func<string, Exception, Exception> createFallbackException)
    {
        // Each exception gets its own log call, and an empty sequence logs nothing.
        foreach (var exception in firewallExceptions)
        {
            Exception newException;
            string message;

            var wfp = exception as global::BrareVan.Liberation.Network.Firewall.WFP.WFPException;

            if (wfp is not null)
            {
                message = $"{baseMessage} {ExceptionReasonWfp}";
                newException = new global::LorbeRel.Core.Errors.WFPException(
                    wfp.Message,
                    wfp,
                    wfp.AdditionalContent
                );
            }
            else
            {
                var firewall = exception as global::BrareVan.Liberation.Network.Firewall.WindowsFirewallException;

                if (firewall is not null)
                {
                    message = $"{baseMessage} {ExceptionReasonWinFw}";
                    newException = new global::LorbeRel.Core.Errors.WindowsFirewallException(
                        firewall.Message,
                        firewall,
                        firewall.AdditionalContent
                    );
                }
                else
                {
                    message = $"{baseMessage} {ExceptionReasonUnknown}";
                    // The factory receives the bare base message, not the logged one that carries
                    // the reason suffix.
                    newException = createFallbackException(baseMessage, exception);
                }
            }

            logger.LogErrorReport(
                newException.StampStackTrace(),
                message
            );
        }

        await Task.CompletedTask;
    }
}
