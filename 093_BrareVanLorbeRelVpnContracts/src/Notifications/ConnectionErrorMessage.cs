/*
 * Event struct that turns raw VPN error text into the message shown to the user. For unknown,
 * server, timeout, process-exit and rule-set errors it takes the first number in the text and
 * formats the localized server-error string with it. For any other error type the text passes
 * through unchanged.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Core.Models.UiStates;
using BrareVan.UI.Localization.Extensions;
using System.Text.RegularExpressions;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public struct ConnectionErrorMessage : IBaseEvent
{
    public ConnectionErrorMessage(
        string userMessage,
        VpnErrorType errorType = VpnErrorType.Unknown,
        bool isExitNode = false)
    {
        IsExitNode = isExitNode;
        UserMessage = string.Empty;
        UserMessage = FormatUserFriendlyMessage(userMessage, errorType);
    }

    public string UserMessage { get; }

    public bool IsExitNode { get; }

    private static string FormatUserFriendlyMessage(string userMessage, VpnErrorType errorType)
    {
        var message = userMessage;

        // Any other error type keeps the caller's text as it is.
        if (errorType == VpnErrorType.Unknown ||
            errorType == VpnErrorType.ServerError ||
            errorType == VpnErrorType.Timeout ||
            errorType == VpnErrorType.ProcessExited ||
            errorType == VpnErrorType.RuleSetValidationFailed)
        {
            // Only the first run of digits is used, so "Error 809 (code 12)" yields 809.
            var errorNumber = Regex.Match(userMessage, @"\d+").Value;
            // With no digits, or a number too large for an int, the original text is kept.
            if (int.TryParse(errorNumber, out var parsedNumber))
            {
                // The whole message is replaced by the localized string, so any words around the
                // number are dropped.
                message = TranslationKeys.VpnErrorServerMessage.GetEnumFormattedValue(parsedNumber);
            }
        }

        return message;
    }
}
