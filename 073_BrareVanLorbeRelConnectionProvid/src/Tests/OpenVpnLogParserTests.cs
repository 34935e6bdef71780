/*
 * NUnit tests that run sample OpenVPN lines through OpenVpnLogParser.HasError and compare the
 * returned error type and error code with the expected values.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Services;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Services;
using BrareVan.LorbeRel.Shared.TestDouble.Logger;
using NUnit.Framework;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Tests;

public class OpenVpnLogParserTests
{
    /// <summary>
    /// HasError always returns a null error code, so every case expects null. The adapter and
    /// driver patterns ignore case, which is how both TAP-Win32 and TAP-Windows lines are
    /// recognized. The opened-device line, the DNS line and the unrecognized-option line match no
    /// pattern and give None.
    /// </summary>
    [TestCase("2018-04-13 21:01:06  WARNING: this configuration may cache passwords in memory -- use the auth-nocache option to prevent this", ErrorType.Warning, null)]
    [TestCase("2018-04-13 21:01:06  Options error: --cipher is not a valid cipher (code=28)", ErrorType.UnknownError, null)]
    [TestCase("2018-04-13 21:01:06 All TAP-Win32 adapters on this system are currently in use.", ErrorType.AdapterIsBeingUsed, null)]
    [TestCase("2018-04-13 21:01:06 TAP-WIN32 device [WDC] opened: \\\\.\\Global\\{359C7193-A2E4-43D6-942A-D83}.tap", ErrorType.None, null)]
    [TestCase("2021-09-29 01:38:33 TAP driver DNS query", ErrorType.None, null)]
    [TestCase(
        "2022-04-11 17:48:22 There are no TAP-Windows adapters on this system. You should be able to create a TAP-Windows adapter by going to Start -> All Programs -> TAP-Windows -> Add a new TAP-Windows virtual ethernet adapter.",
        ErrorType.NoTapAdapter,
        null)]
    [TestCase(
        "2018-04-13 21:01:06 This version of OpenVPN requires a TAP-Windows driver that is at least version 9.21, but you have 9.9",
        ErrorType.TapRequiresUpdateError,
        null)]
    [TestCase(
        "Wed Mar 08 17:06:38 2023 Unrecognized option or missing or extra parameter(s) in /openvpn/openvpn-7B544733/OVPN/Client.ovpn.txt:3: tls-version-max (2.3.3)",
        ErrorType.None,
        null)]
    [TestCase(
        "2024-05-21 11:49:34 [AUTH-FAILURE] [server1.vpn.example] [203.0.113.10:1194] [UDPv4] Inactivity timeout (--ping-restart), restarting",
        ErrorType.None,
        null)]
    [TestCase(
        "2024-05-21 11:49:34 [AUTH-FAILURE] [server1.vpn.example] [203.0.113.10:1194] [UDPv4] LZO -> migrate to compress",
        ErrorType.None,
        null)]
    public async Task Parses_log_message_correctly(string message, ErrorType? expectedType, int? expectedCode)
    {
        // NullLogger discards output, and HasError, unlike the Parse overload, writes no log
        // entry.
        var service = new OpenVpnLogParser(NullLogger<OpenVpnLogParser>.Instance);
        var result = await service.HasError(message, CancellationToken.None);

        // The AUTH-FAILURE cases expect None because this parser has no check for that marker,
        // while OpenVpnLogLevelParser rates such lines Warning.
        Assert.That(result.lastErrorType, Is.EqualTo(expectedType));
        Assert.That(result.errorCode, Is.EqualTo(expectedCode));
    }
}
